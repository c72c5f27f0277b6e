/*
 * Holds a coin entry's id, value and price as public fields.
 */
using UnityEngine;

public class ObjCoin : MonoBehaviour 
{
	public double value;

	public double price;

	public int id;
}
