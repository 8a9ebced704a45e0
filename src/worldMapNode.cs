/*
 * Registers every node in a shared static array as it wakes, then links each node to the nearby
 * nodes that path searches reach through Adjacent. Unity runs Awake on the scene's objects before
 * their Start, so GetAdjacents sees the registered nodes. The first node to wake resets the count,
 * so a new scene fills a new array.
 */
using UnityEngine;


public class worldMapNode : MonoBehaviour
{
    public static worldMapNode[] allNodes;
    public static int numNodes = 0;

    worldMapNode[] adjacentNodes;
    int numAdjacentNodes = 0;
    bool added = false;

    public static worldMapNode inst;

    void Awake()
    {
        // Unity's == treats a destroyed object as null, so after a scene change the first new node
        // becomes inst and restarts the registry at zero.
        if(inst == null)
        {
            inst = this;
            numNodes = 0;
        }

        // Nodes are invisible markers while the game runs.
        GetComponent<SpriteRenderer>().enabled = false;
        if(numNodes == 0)
        {
            allNodes = new worldMapNode[1000];
        }
        allNodes[numNodes] = this;
        numNodes++;
        added = true;
    }

    void Start()
    {
        GetAdjacents();
    }

    void Update()
    {
        if(!Application.isPlaying)
            GetAdjacents();
    }

    protected void GetAdjacents(bool fork=false)
    {
        // Collects up to 7 nodes closer than 24 units in 3D, including the node itself at distance
        // 0; vertex.NewAdjacent skips that self entry. The 10-slot buffer is then trimmed to the
        // exact count, so Adjacent returns no empty slots.
        adjacentNodes = new worldMapNode[10];
        float highestDist = 1000000;
        worldMapNode highestNode = null;
        for(int i = 0; i < numNodes; i++)
        {
            if(numAdjacentNodes >= 7)
                break;

            // is adjacent? (distance is small)
            Vector3 v = allNodes[i].transform.position - transform.position;
            if(v.magnitude < 24)
            {
                adjacentNodes[numAdjacentNodes] = allNodes[i];
                numAdjacentNodes++;
            }
        }
        worldMapNode[] t = adjacentNodes;
        adjacentNodes = new worldMapNode[numAdjacentNodes];
        for(int i = 0; i < numAdjacentNodes; i++)
        {
            adjacentNodes[i] = t[i];
        }
    }

    /// legacy function
    void GetTwoAdjacents()
    {      
        // The first pass picks the nearest other node, with location nodes counted 10 units closer
        // (clamped at 0), so they win near-ties.
        worldMapNode adja = null;
        worldMapNode adjc = null;

        float distToA = -1f;
        float distToC = -1f;

        // allNodes must include both location and intersection nodes
        for(int i = 0; i < numNodes; i++)
        {
            worldMapNode temp = allNodes[i];
            if(temp == this)
                continue;

            float distToTemp = Vector2.Distance(temp.transform.position, transform.position);
            
            // this is a location node 
            if(temp is mapLocation)
            {
                distToTemp -= 10f;
                if(distToTemp < 0f)
                    distToTemp = 0;
            }


            // nothing in a
            if(distToA == -1)
            {
                adja = temp;
                distToA = Vector2.Distance(temp.transform.position, transform.position);
            }
            else
            // only things in c
            if(distToA > distToTemp)
            {
                adja = temp;
                distToA = distToTemp;
            }
        }

        // allNodes must include both location and intersection nodes
        for(int i = 0; i < numNodes; i++)
        {
            worldMapNode temp = allNodes[i];
            if(temp == this || temp == adja)
                continue;

            // The second pass keeps only nodes for which tools.AngleOverNinety is true against the
            // direction to the first neighbour. It then takes the nearest of them, with the same
            // location bias.
            if(!tools.AngleOverNinety(temp.transform.position - transform.position, adja.transform.position - transform.position))
                continue;

                
            float distToTemp = Vector2.Distance(temp.transform.position, transform.position);
            
            // this is a location node 
            if(temp is mapLocation)
            {
                distToTemp -= 10f;
                if(distToTemp < 0f)
                    distToTemp = 0;
            }
            

            // nothing in a
            if(distToC == -1)
            {
                adjc = temp;
                distToC = Vector2.Distance(temp.transform.position, transform.position);
            }
            else
            // only things in c
            if(distToC > distToTemp)
            {
                adjc = temp;
                distToC = distToTemp;
            }
        }

        // Either slot can be null when a pass finds no candidate.
        adjacentNodes = new worldMapNode[2];
        adjacentNodes[0] = adja;
        adjacentNodes[1] = adjc;
    }

    public worldMapNode[] Adjacent()
    {
        // Null until GetAdjacents or GetTwoAdjacents has run.
        return adjacentNodes;
    }
}
