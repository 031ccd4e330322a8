// Stand-in for the Google Analytics plug-in's GoogleAnalyticsV4 component (sends nothing).
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
}
