/*
 * Keeps a static registry of AINode components, added as each one wakes, and returns the nodes
 * whose lowercased tag matches a query.
 */
using System.Collections.Generic;
using UnityEngine;

public class ai_node : MonoBehaviour
{
    public float roamRadius;
}

public class AINode : MonoBehaviour
{
    public string aiTag;
    public static List<AINode> nodes;
    public static AINode firstInst;

    private void Awake()
    {
        aiTag = aiTag.ToLower();
        if (firstInst == null)
        {
            firstInst = this;
            nodes = new List<AINode>();
        }
        nodes.Add(this);
    }

    public static List<AINode> GetNodes(string tag = "")
    {
        tag = tag.ToLower();
        List<AINode> ins = new List<AINode>();
        if (nodes == null)
            return ins;
        foreach (AINode node in nodes)
        {
            // Both tags are lowercased, so matching ignores case, and an empty tag returns every
            // node.
            if (tag.Equals(node.aiTag) || tag == string.Empty)
                ins.Add(node);
        }
        return ins;
    }
}
