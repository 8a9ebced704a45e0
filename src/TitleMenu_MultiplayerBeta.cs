/*
 * Handles the multiplayer beta access screen. A coroutine pre-fills the last accepted code, posts
 * the entered code when Join or Return is pressed, and acts on the status field of the JSON reply.
 * An accepted code is saved to PlayerPrefs and the net lobby loads. After a rejected code, Join
 * stays hidden for three seconds and while the field still holds that code. Update only opens an
 * external community invite page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class TitleMenu_MultiplayerBeta : MonoBehaviour
{
    public menuTextField code_field;
    public menuButton join_button;
    public menuButton discord_button;
    public readOut status;

    private Coroutine crtn;

    void Start()
    {
        // OnEnable runs before Start, so this guard normally prevents a second copy of Rtn.
        if (crtn == null)
        {
            crtn = StartCoroutine(Rtn());
        }
    }

    private void OnEnable()
    {
        if (crtn != null)
        {
            StopCoroutine(crtn);
        }
        // This coroutine is stored in crtn, so it can be stopped here on the next enable.
        crtn = StartCoroutine(Rtn());
    }

    /// <summary>
    /// Starts above the 3-second threshold so Join can show at once.
    /// </summary>
    float time_since_attempt = 20;

    private IEnumerator Rtn()
    {
        code_field.SetText(PlayerPrefs.GetString("beta-code", string.Empty));
        // Holds the last rejected code; Join stays hidden while the field matches it.
        string last_attempt = "____";

        while (true)
        {
            yield return 1;

            time_since_attempt += Time.deltaTime;

            join_button.gameObject.SetActive(!last_attempt.Equals(code_field.Text()) &&
                                                       time_since_attempt > 3f);
            // Return starts an attempt even while Join is hidden.
            if (join_button.ClickOff() || Input.GetKeyDown("return"))
            {
                join_button.ResetState();
                status.SetText(string.Empty);

                string s = code_field.Text();

                JSONObject jso = new JSONObject();
                Debug.Log("Trying");
                jso.AddField("code", s);

                // The request enumerator is stepped by hand: each MoveNext advances it, its latest
                // Current is kept as the UnityWebRequest, and one frame passes between steps.
                System.Collections.IEnumerator ie = NetIO.Post(NetIO.hydeURL + "beta-entry", jso.ToString());

                UnityWebRequest www = ie.Current as UnityWebRequest;
                while (ie.MoveNext())
                {
                    Debug.Log("TryingB");
                    www = ie.Current as UnityWebRequest;
                    yield return 1;
                }

                if (NetGamesClient.GoodToGo(www))
                {
                    Debug.Log("TryingC");
                    JSONObject o = new JSONObject(www.downloadHandler.text, -2, false, false);
                    // A reply without a status field counts as a server error, not a wrong code.
                    if (o == null || !o.HasField("status"))
                    {
                        Tooltip.SetImportant("Server Error", "There's been a server error. Please contact the developer.");
                        status.SetText("Server error. Please notify the developer.");
                    }
                    else
                    {
                        string str = NetIO.JSOString(o.GetField("status"));
                        if (str.Equals("okay"))
                        {
                            status.SetText("Connecting...");
                            soundPlayer.PlayFromResources("opendoor");
                            soundPlayer.PlayFromResources("load save");
                            PlayerPrefs.SetString("beta-code", s);
                            PlayerPrefs.Save();
                            // Waits until the status readOut finishes showing 'Connecting...'
                            // before the level load starts.
                            while (!status.done)
                            {
                                yield return 1;
                            }
                            loadingScreen.LoadLevel(-1, "Net Lobby", 0, true, false);
                            // If this coroutine is still running ten seconds after the load call,
                            // it reports a failure.
                            yield return new WaitForSeconds(10);
                            status.SetText("Something went wrong. Please notify developer.");
                        }
                        else if (str.Equals("full"))
                        {
                            status.SetText("Multiplayer server is too full. Try again later.");
                        }
                        else
                        {
                            Tooltip.SetImportant("Denied", "Access denied. Wrong code.");
                            status.SetText("Denied. Wrong code.");
                            last_attempt = s;
                            time_since_attempt = 0;
                        }
                    }
                }
                else
                {
                    Tooltip.SetImportant("Server Unreachable", "The server is unavailable. Please try again later.");
                    status.SetText("Could not reach server at all.");
                }
            }
        }
    }

    void Update()
    {
        if (discord_button.ClickOff())
        {
            Application.OpenURL("https://community.example/invite");
        }
    }
}
