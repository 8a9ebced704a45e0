/*
 * Displays one item as a party-menu row with its icon, name, description, a tint by item kind, an
 * optional stack count and the face of the member who has it equipped. SetItem fills all of these
 * and records the owner and inventory index. RefreshItem redraws only the icon, name and weapon
 * type, and only when current has changed since the last SetItem.
 */
using UnityEngine;

public class partyMenuItem : MonoBehaviour {

	public SpriteRenderer itemSprite;
	public SpriteRenderer fore;
	public SpriteRenderer back;
	public TextMesh name;
	public TextMesh smallDesc;
	public manDrawer currentEquipper;

	public Color wepCol;
	public Color accCol;
	public Color conCol;

	public Collider2D col;

	public item current;
	public partyMember currentOwner;
	public int refToInventory;
	public item previous;

	TextMesh numberDisplay;

	void Awake(){
		// The count label is made from the basicOutlinedText prefab, parented to this row and
		// placed up-left of it and in front of it.
		numberDisplay = Instantiate (Resources.Load<GameObject> ("basicOutlinedText")).
						GetComponent<TextMesh>();
		numberDisplay.transform.parent = this.transform;
		numberDisplay.transform.localPosition = new Vector3(-2, 2, -3); 
		numberDisplay.text = string.Empty;
	}

	void Start(){
		if (GetComponent<menuButton> () != null) {
			GetComponent<menuButton> ().SetCamera (partyMenu.inst.cam);
		} 
	}

	public void RefreshItem(){
		if(previous == current){return;}


		itemSprite.sprite = current.FindSprite();

		name.text = current.name;
		smallDesc.text = string.Empty;

		if(current.GetType() == typeof(weapon)){
			smallDesc.text = ((weapon)current).wepType.ToString().ToUpper();
		}
	}

	public void SetItem(item i, partyMember owner, int inventoryRef = -1, int numberRepresenting = 1){

		// A count of 1 shows no number; any other value, including 0, is printed.
		if(numberRepresenting == 1){
			numberDisplay.text = string.Empty;
		}
		else{
			numberDisplay.text = numberRepresenting.ToString();
		}

		currentOwner = owner;
		refToInventory = inventoryRef;

		// For the same item, only the count, owner and inventory reference are updated; the icon,
		// texts, equipper face and tint are kept as they were.
		if(current == i){
			current = i;
			previous = current;
			return;
		}

		current = i;
		previous = current;

		itemSprite.sprite = i.FindSprite();

		name.text = i.name;
		smallDesc.text = string.Empty;
		smallDesc.text = current.description;

		if(owner != null){
			currentEquipper.GetComponent<menuMouseOver>().enabled = true;
			currentEquipper.SetMan(owner.ToMan());
			currentEquipper.GetComponent<menuMouseOver>().defaultText = 
					"Equipped by\n" + owner.character.ToString(); 
		}
		else{
			currentEquipper.Destruct();
			currentEquipper.GetComponent<menuMouseOver>().enabled = false;
		}

		// The exact runtime type picks the tint, so any type other than these three, subclasses
		// included, gets black.
		if(i.GetType() == typeof(weapon)){
			back.color = wepCol;
		}
		else if(i.GetType() == typeof(accessory)){
			back.color = accCol;
		}
		else if(i.GetType() == typeof(consumable)){
			back.color = conCol;
		}
		else{
			back.color = Color.black;
		}
	}
}
