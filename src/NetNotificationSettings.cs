/*
 * Runs a modal settings panel from one endless coroutine: OpenSettings sets a flag, and each frame
 * the routine slides the panel and fades a blocker toward shown or hidden. While the panel is
 * open, an apply click posts the prefs-backed settings to the server as JSON and then closes the
 * panel. On the first frame of opening and of closing, the server's cached settings are copied
 * into prefs, so unsaved edits are dropped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class NetNotificationSettings : MonoBehaviour
{
	public GameObject holder;

	public menuButton blocker;

	private SpriteRenderer blocker_sprite;

	public menuButton apply;

	private Vector3 home;

	private Vector3 hide;

	private bool ACTIVE;

	public static NetNotificationSettings inst;

	private void Awake()
	{
		inst = this;
		blocker_sprite = blocker.GetComponent<SpriteRenderer>();
		tools.SetAlpha(blocker_sprite, 0f);
		home = holder.transform.localPosition;
		// The hidden spot is 300 units below home, and the panel starts there, inactive.
		hide = home + new Vector3(0f, -300f, 0f);
		holder.transform.localPosition = hide;
		holder.gameObject.SetActive(false);
	}

	private void Start()
	{
		StartCoroutine(Rtn());
	}

	private IEnumerator Rtn()
	{
		while (true)
		{
			yield return 1;
			if (ACTIVE)
			{
				// True only on the first open frame, because blocker.active is set just below;
				// this loads the current settings into prefs once.
				if (!blocker.active)
				{
					NetUserSettings netUserSettings = NetGamesClient.GET_USER_SETTINGS();
					if (netUserSettings != null)
					{
						netUserSettings.MeToPrefs();
					}
				}
				tools.MoveAlphaTo(blocker_sprite, 0.85f, Time.deltaTime * 6f);
				holder.transform.localPosition = Vector3.Lerp(holder.transform.localPosition, home, Time.deltaTime * 12f);
				holder.SetActive(true);
				blocker.active = true;
				blocker.blocker = true;
				if (!apply.active || !apply.ClickOff())
				{
					continue;
				}
				NetUserSettings curr = NetGamesClient.GET_USER_SETTINGS();
				if (curr == null)
				{
					continue;
				}
				NetUserSettings ns = new NetUserSettings();
				ns.PrefsToMe();
				JSONObject jSONObject = new JSONObject();
				jSONObject.AddField("pid", NetGamesClient.GET_PLAYER_ID());
				jSONObject.AddField("settings", new JSONObject(JsonUtility.ToJson(ns), -2, false, false));
				// The post enumerator is stepped by hand, one step per frame, and its last yielded
				// value is kept as the request to check.
				IEnumerator ie = NetIO.Post(NetIO.hydeURL + "save_user_settings", jSONObject.ToString());
				UnityWebRequest www = null;
				while (ie.MoveNext())
				{
					www = (UnityWebRequest)ie.Current;
					yield return 1;
				}
				if (NetGamesClient.GoodToGo(www))
				{
					NetGamesClient.inst.Log("Saved teams to server.");
					// On success the cached settings take on the saved prefs, so the reset on
					// closing keeps the new values.
					curr.PrefsToMe();
					ACTIVE = false;
				}
				else
				{
					Tooltip.SetImportant("Error", "Could not save user settings.", false, true);
					ACTIVE = false;
				}
				continue;
			}
			tools.MoveAlphaTo(blocker_sprite, 0f, Time.deltaTime * 6f);
			// On the first closing frame, prefs are reset from the cached settings.
			if (blocker.active)
			{
				NetUserSettings netUserSettings2 = NetGamesClient.GET_USER_SETTINGS();
				if (netUserSettings2 != null)
				{
					netUserSettings2.MeToPrefs();
				}
			}
			holder.SetActive(true);
			blocker.active = false;
			blocker.blocker = false;
			holder.transform.localPosition = Vector3.Lerp(holder.transform.localPosition, hide, Time.deltaTime * 12f);
			// The panel goes inactive once it is within 5 units of the hidden spot.
			if (holder.activeInHierarchy && (holder.transform.localPosition - hide).magnitude < 5f)
			{
				holder.SetActive(false);
			}
		}
	}

	public static void OpenSettings()
	{
		Debug.Log("open settings");
		// Requires Awake to have set inst.
		inst.ACTIVE = true;
	}
}
