/*
 * Sets this object's renderer material to materials[activeIndex].
 */
using UnityEngine;

public class BRANELOR_HomePlayerProp_Ball : MonoBehaviour
{
	public Material[] materials;

	public void setMaterial(int activeIndex)
	{
		GetComponent<Renderer>().material = this.materials[activeIndex];
	}
}
