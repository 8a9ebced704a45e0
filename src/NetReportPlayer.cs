/*
 * Runs a modal "report player" panel from one endless coroutine started in Start. StartReport sets
 * the shared instance's ACTIVE flag and fills in the fields. Each frame the coroutine fades the
 * blocker sprite and slides the holder toward home or hide, depending on ACTIVE. While active,
 * send is enabled only when both fields have text. Sending posts a JSON report and suspends the
 * loop until the reply arrives. Awake must run before StartReport, because it assigns inst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetReportPlayer : MonoBehaviour
{
	
	public GameObject holder;
	
	public menuButton blocker;
	
	private SpriteRenderer blocker_sprite;
	
	public menuTextField name_to_report_field;
	
	public menuTextField message_field;
	
	public menuButton back;
	
	public menuButton send;
	
	private bool ACTIVE;
	
	public static NetReportPlayer inst;
	
	private Vector3 home;
	
	private Vector3 hide;

	void Awake()
	{
		inst = this;
		blocker_sprite = blocker.GetComponent<SpriteRenderer>();
		tools.SetAlpha(blocker_sprite, 0f);
		home = holder.transform.localPosition;
		// The hidden spot is 300 units below the resting spot, so opening slides the panel up into
		// view.
		hide = home + new Vector3(0f, -300f, 0f);
		holder.transform.localPosition = hide;
		holder.gameObject.SetActive(false);
	}

	void Start()
	{
		StartCoroutine(Rtn());
	}

	IEnumerator Rtn()
	{
		while (true)
		{
			yield return 1;
			if (ACTIVE)
			{
				tools.MoveAlphaTo(blocker_sprite, 0.85f, Time.deltaTime * 6f);
				// Lerp with 12 × deltaTime covers that share of the remaining distance each frame,
				// about 20% at 60 fps, so the motion slows as it nears home.
				holder.transform.localPosition = Vector3.Lerp(holder.transform.localPosition, home, Time.deltaTime * 12f);
				holder.SetActive(true);
				blocker.active = true;
				blocker.blocker = true;
				if (name_to_report_field.Text().Length >= 1 && message_field.Text().Length >= 1)
				{
					send.SetActive(true);
				}
				else
				{
					send.SetActive(false);
				}
				if (send.active && send.ClickOff())
				{
					JSONObject data = new JSONObject();
					data.AddField("reporter", NetGamesClient.GET_PLAYER_NAME());
					data.AddField("reporter_id", NetGamesClient.GET_PLAYER_ID());
					data.AddField("player_reported", name_to_report_field.Text());
					data.AddField("message", message_field.Text());
					IEnumerator ie = NetIO.Post(NetIO.prirorixURL + "report_player", data.ToString());
					UnityWebRequest www = null;
					// While the request is pending, this loop yields on its own, so the panel
					// stops animating and takes no clicks until the reply arrives.
					while (ie.MoveNext())
					{
						www = (UnityWebRequest)ie.Current;
						yield return 1;
					}
					// Success needs a good request and a reply body that does not contain the text
					// "error".
					if (NetGamesClient.GoodToGo(www) && !www.downloadHandler.text.Contains("error"))
					{
						Tooltip.SetImportant("Player reported", name_to_report_field.Text() + " has been reported. Thank you!", false, true);
						yield return 1;
						// The panel stays open until the thank-you tooltip is dismissed, and only
						// then closes.
						while (Tooltip.Active())
						{
							yield return 1;
						}
						ACTIVE = false;
					}
					else
					{
						// On failure ACTIVE stays true, so the panel stays open with its fields
						// intact and the user can send again.
						Tooltip.SetImportant("Server error", "Could not reach server, or there was an error.", false, true);
					}
				}
				else if (back.ClickOff())
				{
					ACTIVE = false;
				}
			}
			else
			{
				tools.MoveAlphaTo(blocker_sprite, 0f, Time.deltaTime * 6f);
				// The holder is turned on again here so the slide-out is visible; it is turned off
				// once within 5 units of hide.
				holder.SetActive(true);
				blocker.active = false;
				blocker.blocker = false;
				holder.transform.localPosition = Vector3.Lerp(holder.transform.localPosition, hide, Time.deltaTime * 12f);
				if (holder.activeInHierarchy)
				{
					if ((holder.transform.localPosition - hide).magnitude < 5f)
					{
						holder.SetActive(false);
					}
				}
			}
		}
	}

	public static void StartReport(string dname)
	{
		inst.ACTIVE = true;
		inst.name_to_report_field.SetText(dname);
		inst.message_field.SetText("");
	}
}
