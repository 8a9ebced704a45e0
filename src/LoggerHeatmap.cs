/*
 * Draws a heatmap of past showcase games for the current map. Start runs the Generate coroutine,
 * which reads each file in the ShowcaseLogs folder under the persistent data path whose name
 * contains the map's name, ignoring case. Each file is parsed into a ShowcaseMissionLog, and each
 * order path with at least three points gets a clone of a hidden template LineRenderer. The clones
 * sit under a new "Line Holder" child of this object. Nothing is read or drawn when mapInfo.inst
 * is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoggerHeatmap : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the last instance to wake overwrites it.
    /// </summary>
    public static LoggerHeatmap inst;
    public GameObject holder;
    /// <summary>
    /// Template found among the children in Awake and deactivated at once, so only its clones show.
    /// </summary>
    LineRenderer lr;
    public Color goodColor;
    public Color badColor;

    void Awake()
    {
        inst = this;
        lr = GetComponentInChildren<LineRenderer>();
        lr.gameObject.SetActive(false);
    }
    void Start()
    {
        StartCoroutine(Generate());
    }

    IEnumerator Generate()
    {
        // Each call makes a new holder and points holder at it; any earlier holder stays where it
        // is.
        GameObject newHolder = new GameObject("Line Holder");
        holder = newHolder;
        holder.transform.parent = transform;
        holder.transform.localPosition = Vector3.zero;
        // Puts this object at the world origin, so the holder and its clones, all at zero local
        // offset, sit there too.
        transform.position = Vector3.zero;
        string path = Application.persistentDataPath + "/ShowcaseLogs";
        if (!System.IO.Directory.Exists(path))
        {
            Debug.Log("Turns out path does not exist.");
            // Creating the empty folder lets the listing below return no files rather than throw.
            System.IO.Directory.CreateDirectory(path);
        }
        System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(path);
        System.IO.FileInfo[] files = info.GetFiles();
        List<JSONObject> logs = new List<JSONObject>();
        if (mapInfo.inst != null)
        {
            string mapname = mapInfo.inst.name;
            
            for(int i = 0; i < files.Length; i++)
            {
                // Example: map name "Bridge" matches a file named "log_bridge_3.json".
                if (files[i].Name.ToLower().Contains(mapname.ToLower()))
                {
                    System.IO.StreamReader reader = new System.IO.StreamReader(files[i].FullName);
                    string file = reader.ReadToEnd();
                    Debug.Log(file);
                    JSONObject newJSON = new JSONObject(file);
                    logs.Add(newJSON);
                }
            }

            for(int i = 0; i < logs.Count; i++)
            {
                ShowcaseMissionLog log = ShowcaseMissionLog.FromJSON(logs[i]);
                for(int j = 0; j < log.turns.Count; j++)
                {
                    for (int k = 0; k < log.turns[j].orders.Count; k++)
                    {
                        List<Vector2> orders = log.turns[j].orders[k].orders;
                        // Paths of fewer than three points are skipped; a three-point path becomes
                        // a line with positionCount 3.
                        if (orders.Count < 3) { continue; }
                        else
                        {
                            LineRenderer litRandy = Instantiate(lr.gameObject).GetComponent<LineRenderer>();
                            litRandy.gameObject.SetActive(true);
                            // Only team 0 paths get positions and a colour; for other teams the
                            // clone is still made and parented but keeps the template's positions.
                            if (log.turns[j].orders[k].team == 0)
                            {
                                litRandy.positionCount = orders.Count;
                                List<Vector3> units = new List<Vector3>();
                                for(int v = 0; v < orders.Count; v++)
                                {
                                    // Each Vector2 becomes a Vector3 with z = 0 through the
                                    // implicit conversion.
                                    units.Add(orders[v]);
                                }
                                litRandy.SetPositions(units.ToArray());
                                if (log.turns[j].orders[k].team == 0)
                                {
                                    litRandy.startColor = goodColor;
                                }
                                else
                                {
                                    litRandy.startColor = badColor;
                                }
                                litRandy.endColor = litRandy.startColor;
                            }

                            litRandy.transform.parent = holder.transform;
                            litRandy.transform.localPosition = Vector3.zero;
                        }
                    }
                }
            }

        }
        // All work happens in the first frame; the single yield only ends the coroutine.
        yield return null;
    }
}
