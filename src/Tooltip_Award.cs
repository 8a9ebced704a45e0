using UnityEngine;

/// <summary>
/// Badge pop-up for a server note "badge:&lt;name&gt;": the badge's art from Resources "Badges/"
/// and its name, until the OK button closes the tooltip.
/// </summary>
public class Tooltip_Award : MonoBehaviour {
	public GameObject holder;
	public SpriteRenderer badge;
	public TextMesh badgeName;
	public menuButton okBtn;

	public static Tooltip_Award inst;
	void Start () {
		inst = this;
	}

	public void Do(string note)
	{
		string award = note.Split(':')[1];

		badge.sprite = Resources.Load<Sprite>("Badges/" + award);
		badgeName.text = award;
		holder.SetActive (true);

		Tooltip.SetImportant (string.Empty, "     ", true, false);
		Tooltip.inst.mainBox.SetActive (false);
		Tooltip.inst.spriteOnlyBox.SetActive (true);
	}

	void Update () {
		if(!Tooltip.Active())
			holder.SetActive(false);
		else if(okBtn.ClickOff())
			Tooltip.EXIT = true;
	}
}
