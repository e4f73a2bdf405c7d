/*
 * Empty component with no members; AnalyticsManager names Firebase's class of the same name by its
 * full namespace.
 */
using UnityEngine;

public class FirebaseAnalytics : MonoBehaviour 
{
}
