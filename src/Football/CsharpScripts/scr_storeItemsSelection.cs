/*
 * Lets the player cycle through head, collar and shoe sprites in the store. Each arrow method
 * steps its own index with wrap-around, shows the sprite on the matching object and copies it into
 * gmCtrl so the choice outlives the scene. Start shows the starting sprites and seeds gmCtrl with
 * them.
 */
using UnityEngine;

public class scr_storeItemsSelection : MonoBehaviour
{

	public int imgNum = 0;
	public int imgNum2 = 0;
	public int imgNum3 = 0;
	public scr_gameController gmCtrl;
	public GameObject Head;
	public GameObject Shoe;
	public GameObject Collar;
	/// <summary>
	/// These sizes are only defaults, and serialized Inspector arrays replace them. The wrap limits
	/// below assume 18 heads, 17 collars and 16 shoes.
	/// </summary>
	public Sprite[] heads = new Sprite[18];
	public Sprite[] collars = new Sprite[17];
	public Sprite[] shoes = new Sprite[16];


	// Use this for initialization
	void Start()
	{
		Head.GetComponent<SpriteRenderer> ().sprite = heads [imgNum];
		Collar.GetComponent<SpriteRenderer> ().sprite = collars [imgNum];
		Shoe.GetComponent<SpriteRenderer> ().sprite = shoes [imgNum];
		gmCtrl.head = Head.GetComponent<SpriteRenderer> ().sprite;
		gmCtrl.collar = Collar.GetComponent<SpriteRenderer> ().sprite;
		gmCtrl.shoe = Shoe.GetComponent<SpriteRenderer> ().sprite;
	} 

	/// <summary>
	/// Left advances imgNum from 0 to 17 over the 18 heads, and 17 wraps to 0.
	/// </summary>
	public void HeadsLeft()
	{  
		if (imgNum < 17) 
		{
			imgNum++;
		}
		else if (imgNum == 17) {
			imgNum = 0;
		}
			
		gmCtrl.head = heads [imgNum];
		Head.GetComponent<SpriteRenderer>().sprite = heads [imgNum];

	}
	/// <summary>
	/// Right steps back, and when imgNum is 0 it wraps to 17, the last head.
	/// </summary>
	public void HeadsRight()
	{  
		if (imgNum > 0) 
		{
			imgNum--;
		}
		else if (imgNum == 0) {
			imgNum = 17;
		}
			
		gmCtrl.head = heads [imgNum];
		Head.GetComponent<SpriteRenderer>().sprite = heads [imgNum];

	}
    /// <summary>
    /// Collars use imgNum2 over indexes 0 to 16. For example, 16 goes to 0 on Left and 0 goes to 16
    /// on Right.
    /// </summary>
    public void CollarLeft()
    {
		if (imgNum2 < 16) 
		{
			imgNum2++;
		}
		else if (imgNum2 == 16) {
			imgNum2 = 0;
		}		
		gmCtrl.collar = collars [imgNum2];
		Collar.GetComponent<SpriteRenderer>().sprite = collars [imgNum2];
    }
    public void CollarRight()
    {
		if (imgNum2 > 0) 
		{
			imgNum2--;
		}
		else if (imgNum2 == 0) {
			imgNum2 = 16;
		}
		gmCtrl.collar = collars [imgNum2];
		Collar.GetComponent<SpriteRenderer>().sprite = collars [imgNum2];
    }
    /// <summary>
    /// Shoes use imgNum3 over indexes 0 to 15, with the same wrap in both directions.
    /// </summary>
    public void ShoesLeft()
    {
		if (imgNum3 < 15) 
		{
			imgNum3++;
		}
		else if (imgNum3 == 15) {
			imgNum3 = 0;
		}
		gmCtrl.shoe = shoes [imgNum3];
		Shoe.GetComponent<SpriteRenderer>().sprite = shoes [imgNum3];
    }
    public void ShoesRight()
    {
		if (imgNum3 > 0) 
		{
			imgNum3--;
		}
		else if (imgNum3 == 0) {
			imgNum3 = 15;

		}
			
		gmCtrl.shoe = shoes [imgNum3];
		Shoe.GetComponent<SpriteRenderer>().sprite = shoes [imgNum3];
    }
}
