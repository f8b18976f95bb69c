/*
 * Stands in for a real prop until the camera controller reports its position should be generated.
 * It then spawns the matching prefab from the OS_PropGroup two levels up and destroys itself.
 * Checks run on a short randomized interval rather than every frame. When an OS_PropDummyAlliesBox
 * is attached, spawning depends on a random roll against a chance taken from level config, or from
 * the box's own override. Spawned objects are parented to the breakables, prop or pickup
 * container. Allies spawn boxes also receive the unit list and, for non-guest logins, a prison
 * cell HUD.
 */
using UnityEngine;

public class OS_PropDummy : MonoBehaviour {

	/// <summary>
	/// The numeric value of each entry indexes propGroup.props, so entry order must match the
	/// prefab array order; inserting an entry shifts every later prefab.
	/// </summary>
	public enum PROP_TYPE
	{
		house01,
		house02,
		tree01,
		tree02,
		crate01,
		crate02,
		oil01,
		skeleton01,
		st_2_house01_brown,
		st_2_house02_brown,
		st_2_house03_brown,
		crate03,
		crate04,
		crate05,
		crate06,
		elec_line_01,
		elec_line_02,
		bush01,
		pipe_wall,
		stone_file,
		stone_wall,
		st_2_house01_blue,
		st_2_house02_blue,
		st_2_house03_blue,
		st_2_house01_red,
		st_2_house02_red,
		st_2_house03_red,
		st_4_house01_blue,
		st_4_house01_green,
		st_4_house01_red,
		st_4_house02_blue,
		st_4_house02_green,
		st_4_house02_red,
		st_4_house03_blue,
		st_4_house03_green,
		st_4_house03_red,
		st4_table,
		st4_bench,
		st4_well,
		st_3_house01,
		st_3_house02,
		st_3_house03,
		bush_snow_01,
		ice_islande_big_01,
		ice_islande_big_02,
		ice_islande_small_01,
		tree03,
		tree04,
		allies_spawn_box
	}

	public PROP_TYPE propType;
	public Vector3[] gizmoSize;
	public Vector3[] gizmoCenter;

	/// <summary>
	/// Read from the grandparent, so the dummy must sit exactly two levels below an OS_PropGroup.
	/// </summary>
	OS_PropGroup propGroup;

	// Use this for initialization
	void Start () {
		propGroup = transform.parent.parent.GetComponent<OS_PropGroup>();
		// Each dummy picks its own interval between 0.55 and 0.85 seconds, replacing the 0.9
		// default below.
		checkInterval = Random.Range( 0.55f, 0.85f );
	}

	float elapsed;
	float checkInterval = 0.9f;
	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		// The timer resets after each check whatever the outcome, so the camera test runs once per
		// interval.
		if( elapsed > checkInterval )
		{
			if( OS_GameCameraController.instance.shoudGen( transform.position ) )
			{
				float chance = OS_LevelConfigManager.instance.SpawnAlliesBoxGenChance;
				OS_PropDummyAlliesBox dummyAlliesBox = GetComponent<OS_PropDummyAlliesBox>();
				if( dummyAlliesBox != null )
				{
					if( dummyAlliesBox.overrideGenChance ){
						chance = dummyAlliesBox.genChance;
					}
				}

				// Plain dummies spawn on the first passing check. Allies boxes spawn only if the
				// roll is under the chance; with chance 0.3, about three in ten such dummies
				// produce a box.
				if( dummyAlliesBox == null || (  dummyAlliesBox != null && UnityEngine.Random.value < chance ) ){
					GameObject prop = ObjectPoolController.Instantiate( propGroup.props[(int)propType], transform.position, transform.rotation );
				
					prop.transform.localScale = transform.localScale;
					if( prop.GetComponent<OS_BreakableProp>() != null )
					{
						prop.transform.parent = OS_GameController.instance.breakablesContainer;
					}
					else
					{
						prop.transform.parent = OS_GameController.instance.propContainer;

						if( prop.GetComponent<OS_PickupAlliesSpawnBox>() != null )
						{
							// The unit list comes from this dummy's OS_PropDummyAlliesBox, and the
							// pickup is moved from propContainer to pickupContainer.
							prop.GetComponent<OS_PickupAlliesSpawnBox>().setUnits( GetComponent<OS_PropDummyAlliesBox>().units );
							prop.transform.parent = OS_GameController.instance.pickupContainer;

							
							if( ! DorroRix.MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin ){
								GameObject hud = OS_PrefabManager.instance.genPrefab( "hud_prison_cell", Vector3.zero );
								OS_PrisonCellHud regularCouponHud = hud.GetComponent<OS_PrisonCellHud>();
								regularCouponHud.host = prop.GetComponent<OS_PickupAlliesSpawnBox>();
							}


						}
					}

				}


				// Reached even when the roll fails, so a failed allies box roll removes that spawn
				// point for good.
				Destroy( gameObject );
			}

			elapsed = 0;
		}
	}
}
