/*
 * Keeps a min-heap of float keys in one static array, heapF, shared by every method and every
 * instance. The array is laid out as a binary tree: the children of index i are at 2i+1 and 2i+2.
 * Insert methods append a key and sift it up, and remove methods move the last key into the
 * removed slot and sift it down. The List variants apply each heapF swap to the same indices of a
 * caller's Node or ANode list, so each list entry stays paired with its key.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BinaryHeap : MonoBehaviour
{
    /// <summary>
    /// Holds the keys boxed in a UnityScript Array, so every comparison first unboxes them with
    /// UnboxSingle.
    /// </summary>
    private static UnityScript.Lang.Array heapF = new UnityScript.Lang.Array();

    // Update is called once per frame
    public virtual void Update()
    {
        if (Input.GetMouseButtonDown(0))
            InsertToHeap(Random.Range(0, 99));

        // The length check matters because RemoveFromHeap reads heapF[length - 1], which does not
        // exist on an empty heap. Index 0 is the root and holds the smallest key.
        if (Input.GetMouseButtonDown(1) && heapF.length > 0)
            RemoveFromHeap(0);
    }

    public static void ResetList()
    {
        // Replaces the array and drops every key, so the next insert starts a new heap.
        heapF = new UnityScript.Lang.Array();
    }

    public static void InsertToHeap(float val)
    {
        heapF.Add(val);

        // The new key starts at the last index and climbs while it is smaller than its parent.
        var pos = heapF.length - 1;

        while (pos > 0)
        {
            // Integer division maps both children to the same parent, e.g. pos 3 or 4 gives 1 and
            // pos 2 gives 0.
            var parent = (pos - 1) / 2;

            // The strict < leaves a key that equals its parent where it is.
            if (Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]) < Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[parent]))
            {
                heapF[pos] = heapF[parent];
                // The climbing key is always val, so it is written straight into the parent slot.
                // For example, inserting 1 into [3,5] gives [3,5,1], then [1,5,3].
                heapF[parent] = val;
                pos = parent;
            }
            else
            {
                break;
            }
        }

        Debug.Log(heapF);
    }

    public static void RemoveFromHeap(int pos)
    {
        // Overwrites the removed slot with the last key and shrinks the array. If pos is already
        // the last index, the loop does not run.
        heapF[pos] = heapF[heapF.length - 1];
        heapF.RemoveAt(heapF.length - 1);

        while (pos < heapF.length)
        {
            var left = pos * 2 + 1;
            var right = pos * 2 + 2;

            var child = left;

            if (child < heapF.length)
            {
                float parentVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                float childVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[left]);

                if (right < heapF.length)
                {
                    float rightVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[right]);

                    // Picks the smaller child, and on a tie takes the right one.
                    if (childVal >= rightVal)
                    {
                        childVal = rightVal;
                        child = right;
                    }
                }

                // Because of >=, a parent equal to its child still swaps down. For example,
                // removing from [1,5,3] moves 3 to the root, giving [3,5]; 3 >= 5 is false, so it
                // stops.
                if (child < heapF.length && parentVal >= childVal)
                {
                    var temp = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                    heapF[pos] = heapF[child];
                    heapF[child] = temp;
                    pos = child;
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        Debug.Log(heapF);
    }

    /// <summary>
    /// Does the same sift-up as InsertToHeap, but with a swap. When the loop runs, nodeList must
    /// already have an entry at index heapF.length - 1 for the new key.
    /// </summary>
    public static List<Node> InsertToList(List<Node> nodeList, float val)
    {
        heapF.Add(val);

        var pos = heapF.length - 1;

        while (pos > 0)
        {
            var parent = (pos - 1) / 2;

            var childVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
            var parentVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[parent]);

            // Unlike InsertToHeap, <= lets the new key rise past parents with an equal value.
            if (childVal <= parentVal)
            {
                var temp = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                heapF[pos] = heapF[parent];
                heapF[parent] = temp;

                // Mirrors the key swap so the node moves with its key.
                var tempNode = nodeList[pos];
                nodeList[pos] = nodeList[parent];
                nodeList[parent] = tempNode;

                pos = parent;
            }
            else
            {
                break;
            }
        }

        return nodeList;
    }

    /// <summary>
    /// Does the same sift-down as RemoveFromHeap, repeating every heapF swap in nodeList;
    /// nodeList's length is not changed here.
    /// </summary>
    public static List<Node> RemoveFromList(List<Node> nodeList, int pos)
    {
        heapF[pos] = heapF[heapF.length - 1];
        heapF.RemoveAt(heapF.length - 1);

        while (pos < heapF.length)
        {
            var left = pos * 2 + 1;
            var right = pos * 2 + 2;

            var child = left;

            if (child < heapF.length)
            {
                float parentVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                float childVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[left]);

                if (right < heapF.length)
                {
                    float rightVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[right]);

                    if (childVal >= rightVal)
                    {
                        childVal = rightVal;
                        child = right;
                    }
                }

                if (child < heapF.length && parentVal >= childVal)
                {
                    var temp = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                    heapF[pos] = heapF[child];
                    heapF[child] = temp;

                    var tempNode = nodeList[pos];
                    nodeList[pos] = nodeList[child];
                    nodeList[child] = tempNode;

                    pos = child;
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        return nodeList;
    }

    /// <summary>
    /// These are the same algorithms for ANode lists. They use the same heapF, so only one heap can
    /// be in use at a time.
    /// </summary>
    public static List<ANode> InsertToListA(List<ANode> nodeList, float val)
    {
        heapF.Add(val);

        var pos = heapF.length - 1;

        while (pos > 0)
        {
            var parent = (pos - 1) / 2;

            var childVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
            var parentVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[parent]);

            if (childVal <= parentVal)
            {
                var temp = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                heapF[pos] = heapF[parent];
                heapF[parent] = temp;

                var tempNode = nodeList[pos];
                nodeList[pos] = nodeList[parent];
                nodeList[parent] = tempNode;

                pos = parent;
            }
            else
            {
                break;
            }
        }

        return nodeList;
    }

    /// <summary>
    /// Does the same sift-down as RemoveFromList, applied to an ANode list.
    /// </summary>
    public static List<ANode> RemoveFromListA(List<ANode> nodeList, int pos)
    {
        heapF[pos] = heapF[heapF.length - 1];
        heapF.RemoveAt(heapF.length - 1);

        while (pos < heapF.length)
        {
            var left = pos * 2 + 1;
            var right = pos * 2 + 2;

            var child = left;

            if (child < heapF.length)
            {
                float parentVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                float childVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[left]);

                if (right < heapF.length)
                {
                    float rightVal = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[right]);

                    if (childVal >= rightVal)
                    {
                        childVal = rightVal;
                        child = right;
                    }
                }

                if (child < heapF.length && parentVal >= childVal)
                {
                    var temp = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(heapF[pos]);
                    heapF[pos] = heapF[child];
                    heapF[child] = temp;

                    var tempNode = nodeList[pos];
                    nodeList[pos] = nodeList[child];
                    nodeList[child] = tempNode;

                    pos = child;
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        return nodeList;
    }
}
