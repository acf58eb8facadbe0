using UnityEngine;

//Marks the sky settings of a zone (read by DayManager).
public class SkyPreset : MonoBehaviour
{
}
