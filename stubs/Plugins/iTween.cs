// Stand-in for the iTween plug-in: members only so far; no tween runs yet.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static Hashtable Hash(params object[] args) => new Hashtable();
    public static void ValueTo(GameObject target, Hashtable args) { }
    public static void MoveTo(GameObject target, Hashtable args) { }
    public static void MoveBy(GameObject target, Hashtable args) { }
}
