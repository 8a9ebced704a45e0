/*
 * Fills and shows a player profile panel inside the shared Tooltip from a JSON user record. Show
 * first checks the icon and turns it into a flag texture, aborting with an error tooltip if either
 * step fails. It then formats the join date, builds one badge button per badge name and writes
 * game totals, using default texts where fields are absent. Update closes the Tooltip on back, or
 * starts a report for the shown name and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tooltip_UserProfile : MonoBehaviour {
	private Tooltip parent;
	public GameObject holder;

	public RawImage flag;
	public Text name, date, stats;

	public menuButton report, backBtn;

	public ButtonSet badges;
	public static Tooltip_UserProfile inst;
	void Start () {
		inst = this;
		parent = transform.parent.parent.GetComponent<Tooltip> ();
	}

	public void Show(JSONObject user)
	{
		// Set friend's flag
		if(!user.HasField("icon") || user.GetField("icon") == null)
		{
			Tooltip.SetImportant ("Error", "Error viewing profile.", false, true);
			return;
		}
		JSONObject icon = user.GetField ("icon");

		// Both failure exits come before any panel field is written, so an aborted Show leaves the
		// panel as it was.
		Texture2D t = FlagPaint.JSONToTexture (icon);
		if(t == null)
		{
			Tooltip.SetImportant ("Error", "Error viewing profile.", false, true);
			return;
		}

		// Get date
		date.text = "Member since before time.";
		if(user.HasField("date_created"))
		{
			string date_str = NetIO.JSOString(user.GetField("date_created"));
			Debug.Log ("DATE AAA " + date_str);
			try
			{
				// A value of the form YYYY-MM-DDT... is cut at 'T' and split on '-' into year,
				// month and day. With no 'T', IndexOf gives -1 and Substring throws; a bad number
				// or date also throws, and the catch keeps the default text.
				int pos = date_str.IndexOf('T');
				date_str = date_str.Substring(0, pos);
				
				string[] s = date_str.Split('-');
				int year = int.Parse(s[0], System.Globalization.NumberStyles.Any);
				int month = int.Parse(s[1], System.Globalization.NumberStyles.Any);
				int day = int.Parse(s[2], System.Globalization.NumberStyles.Any);
				
				System.DateTime d = new System.DateTime(year, month, day);
				
				date.text = "Member since " + d.ToLongDateString() + ".";
			}
			catch(System.Exception e)
			{
				Debug.Log("Problemo");
				Debug.Log(e.ToString());
			}
			
		}

		// Get badges
		if(user.HasField("badges"))
		{
			List<JSONObject> badgelist = user.GetField("badges").list;

			// The count is set and Refresh called before the loop indexes AllButtons by badge
			// position.
			badges.numButtons = badgelist.Count;
			badges.Refresh();
			
			for(int i = 0; i < badgelist.Count; i ++)
			{
				// Each badge name is used both as the sprite path under Resources/Badges and as
				// the hover text.
				badges.AllButtons()[i].config_sprites[0].sprite = Resources.Load<Sprite>("Badges/" + NetIO.JSOString(badgelist[i]));
				badges.AllButtons()[i].GetComponent<menuMouseOver>().defaultText = NetIO.JSOString(badgelist[i]);
			}
		}
		else
		{
			badges.numButtons = 0;
		}

		if(user.HasField ("stats"))
		{
			JSONObject st = user.GetField("stats");
		
			int tot = NetIO.JSOInt(st.GetField("total_games"));
			int w = NetIO.JSOInt(st.GetField("total_wins"));
			int l = NetIO.JSOInt(st.GetField("total_losses"));
			
			// For example 10 games, 6 wins and 3 losses shows as 10 matches played (6/3), with
			// wins and losses in rich-text colors.
			stats.text = "" + tot + " matches played (<color=#99CCDD>" + w + "</color>/<color=#FF9999>" + l + "</color>)";
		}
		else
			stats.text = "No stats to show.";



		flag.texture = t;
		name.text = NetIO.JSOString(user.GetField("dname"));

		holder.SetActive (true);
		
		Tooltip.SetImportant (string.Empty, "     ", false, false);
		Tooltip.inst.SetLengthScale (2);
	}
	
	void Update () {
		if(!Tooltip.Active())
			holder.SetActive(false);
		else
		{
			if(report.ClickOff())
			{
				Debug.Log("Reporting...");
				// The report is keyed on the displayed name text.
				NetReportPlayer.StartReport(name.text);
				Tooltip.EXIT = true;
			}
			if(backBtn.ClickOff())
				Tooltip.EXIT = true;
		}
	}
}
