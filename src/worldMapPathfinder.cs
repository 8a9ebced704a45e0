using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds a path through worldMapNode neighbours using the F score from vertex; the result goes in
/// outPath, not a return value.
/// </summary>
public class worldMapPathfinder : MonoBehaviour
{
    public static worldMapNode[] allLocs;
    
    // pathfind from start to goal
    
    public static worldMapNode[] outPath;

    void Start()
    {
        allLocs = worldMapNode.allNodes;
    }

    /// <summary>
    /// Run as a coroutine: it yields every few loops so a long search is spread over frames.
    /// Callers must wait for it to end before reading outPath, which is null when no route was
    /// found.
    /// </summary>
    public static IEnumerator GetPath(worldMapNode oStart, worldMapNode oEnd)
    {
        vertex start = new vertex(oStart, null, oEnd);
        vertex end = null;

        vertex[] discovered = new vertex[1];
        discovered[0] = start;

        bool done = false;

        // The first yield comes after 3 loops, then one every 5.
        int loops = 3;
        Vector2 prevUse = oStart.transform.position;
        while(end == null)
        {
            loops--;
            if(loops <= 0)
            {
                loops = 5;
                yield return true;
            }

            // find mininum F in open array
            float highF = -1;
            vertex useThis = null;
            for(int i = 0; i < discovered.Length; i++)
            {
                if(!discovered[i].used)
                if(discovered[i].TotalF() < highF || highF == -1)
                {
                    highF = discovered[i].TotalF();
                    useThis = discovered[i];
                }

                if(discovered[i].node == oEnd)
                {
                    useThis = discovered[i];
                    break;
                }
            }

            // No unused vertex is left, so the goal cannot be reached.
            if(useThis == null) // something went wrong, end this
            {
                outPath = null;
                yield break;
            }

            Debug.DrawLine(prevUse, useThis.node.transform.position, Color.yellow, 2f);

            if(useThis.node == oEnd)
            {
                end = useThis;
                print("Found end??");
                break;
            }

            // get adjacent nodes
            worldMapNode[] newAdjacents = useThis.NewAdjacent(discovered);


            useThis.used = true;
            Vector2 nvz = useThis.node.transform.position;

            prevUse = nvz;

            for(int i = 0; i < newAdjacents.Length; i++)
            {
                vertex v = new vertex(newAdjacents[i], useThis, oEnd);
                // Each append copies the whole array, so the cost grows with the square of the
                // nodes found.
                discovered = Append(v, discovered);
            }
        }

        // Walks parent links from goal to start, then reverses them, so finalPath[0] is oStart and
        // the last entry is oEnd.
        vertex cursor = end;
        worldMapNode[] path = new worldMapNode[1000];
        int sl = 0;
        while(cursor != start)
        {
            path[sl] = cursor.node;
            sl++;

            Debug.DrawLine(cursor.node.transform.position, cursor.parent.node.transform.position, Color.red, 3);
            cursor = cursor.parent;
        }
        path[sl] = oStart;

        worldMapNode[] finalPath = new worldMapNode[sl+1];
        // actual path has to be reversed
        for(int i = 0; i <= sl; i++)
        {
            finalPath[i] = path[sl - i];
        }
        outPath = finalPath;


        yield break;
    }

    public static vertex[] Append(vertex newVertex, vertex[] onThis)
    {
        vertex[] t = new vertex[onThis.Length + 1];
        for(int i = 0; i < onThis.Length; i++)
            t[i] = onThis[i];
        t[t.Length-1] = newVertex;

        return t;
    }
}



/// <summary>
/// A search entry: one node, its parent on the best route known, and the costs used to rank it.
/// </summary>
public class vertex
{
    public bool used = false;

    public worldMapNode node;
    public vertex parent;

    /// <summary>
    /// Despite the name, set to the length of the single step from the parent.
    /// </summary>
    public float localG; // sum of distances all the way to the start.
    public float h; // distance to goal
    
    public vertex(worldMapNode ind, vertex par, worldMapNode goal)
    {
        node = ind;
        parent = par;

        if(parent == null)
        {
            localG = 0;
        }
        else localG = Dist(node, parent.node);

        if(node == goal)
        {
            h = 0;
        }
        else h = Dist(node, goal);
    }

    ///<summary>
    /// G of a Node computes the total distance the knight has taken to get to this node. 
    /// This is the combined sum of the movement cost of its parents and itself. 
    /// To determine the best route to the goal, it's better to pick the path with the lowest G.
    ///</summary>
    public float TotalG()
    {
        // Adds this step to the parent's total, all the way back to the start.
        if(parent == null)
            return 0;
        return localG + parent.TotalG();
    }

    ///<summary>
    /// f is the function that determines the way the algorithm works. 
    /// The g value determines the cost from the start to a certain location on the grid. 
    /// However, if we just try to minimize that, 
    /// we will just get the path of least resistance (it will greedy search to get to the goal). 
    /// The f value is a combination between the results of the function we wish to minimize (g) 
    /// with the distance to the goal (h). This results in quite a fast search algorithm.
    ///</summary>
    public float TotalF()
    {
        // G counts double against H, so lower cost is favoured over nearness to the goal.
        return TotalG() * 2 + h;
    }
    


    /// IDs to look for as new adjacents
    public worldMapNode[] Adjacent()
    {
        return node.Adjacent();
    }



    /// Adjacent nodes which aren't already used
    public worldMapNode[] NewAdjacent(vertex[] discovered)
    {
        worldMapNode[] adj = Adjacent();
        // A node whose Start has not run yet has no neighbour list.
        if(adj == null) return null;

        int len = 0;


        // iterate through all this node's adjacents
        for(int i = 0; i < adj.Length; i++)
        {
            worldMapNode id = adj[i];
            // Adjacent lists include the node itself, so it is skipped.
            if(id == node)
                continue;
            
            // if this node's adjacent ID is already represented, 
            vertex ver = Contains(id, discovered);
            // A neighbour not yet discovered is counted as new.
            if(ver == null && adj[i] != null)
            {
                len++;
                continue;
            }
            
            // if the resident node is used
            if(ver.used) 
                continue; // continue

            // if shorter on this node than it was on its resident node
            if(localG + Dist(ver.node, node) < ver.TotalG())
            {
                // re-parent it!
                ver.parent = this;
                ver.localG = Dist(ver.node, node); // and change the value of its localG
            }
        }

        // generate a new array
        if(len == 0) 
        {
            // An empty array, never null, once a neighbour list exists.
            return new worldMapNode[] { };
        }
        worldMapNode[] newAdjacents = new worldMapNode[len];
        int newAdjIndex = 0;
        for(int i = 0; i < adj.Length; i++)
        {
            worldMapNode id = adj[i];
            if(id == node)
                continue;
            
            vertex ver = Contains(id, discovered);
            if(ver != null && adj[i] != null)
            {
                continue;
            }

            newAdjacents[newAdjIndex] = adj[i];
            newAdjIndex++;
        }

        return newAdjacents;
    }

    /// Finds id on this all
    /// Returns the vertex holding the node -- or null if it is not contained here.
    public vertex Contains(worldMapNode ind, vertex[] all)
    {
        for(int i = 0; i < all.Length; i++)
        {
            if(ind == all[i].node)
                return all[i];
        }

        return null;
    }


    // easy access to distance function
    public static float Dist(worldMapNode ma, worldMapNode mb)
    {
        return ((Vector2)(ma.transform.position-mb.transform.position)).magnitude;
    }
}
