using UnityEngine;

public class RubbleCreator : MonoBehaviour {
    public Rigidbody bits;
    public bool useUp = false;
    public float vel = 20; // Velocity in random direction
    public float up = 20; // How high after the boom.
    public int amount = 20; // How many bits?
    public int amountRandom = 5;



    // Use this for initialization
    void Start () {
        CreateObject();
    }
    void CreateObject (){
        {
            // Random.Range with int bounds excludes the upper bound, so the amount shifts by
            // -amountRandom up to amountRandom-1, e.g. 20 with 5 gives 15..24. The field itself is
            // changed, so a second call would vary the already varied value.
            amount += Random.Range(-amountRandom, amountRandom); // Vary the amount of bits randomly

            float thisvel = 0;
            float thisup = 0;

            for (int i = 0; i < amount; i++){
                // Instantiate the object
                GameObject objects = Instantiate(bits.gameObject, this.transform.position, this.transform.rotation) as GameObject;
                // Here we are using the constraints from the top and applying randomness to the bits
                thisvel = Random.Range(-vel, vel);
                // Unused by the velocity below; the vertical speed is drawn again inside each
                // branch.
                thisup = Random.Range(5, up);

                var thisForce = Random.Range(-vel, vel);
                // With useUp every bit flies upward at between half and full up; otherwise it may
                // also go down.
                if(useUp){
                    // Velocity is given in local axes and turned into world space, so the burst
                    // follows this object's rotation.
                    objects.GetComponent<Rigidbody>().velocity = this.transform.TransformDirection(thisvel, Random.Range(up/2,up), thisForce);
                }else{
                    objects.GetComponent<Rigidbody>().velocity = this.transform.TransformDirection(thisvel, Random.Range(-up,up), thisForce);
                }
            }
        }
    }


}
