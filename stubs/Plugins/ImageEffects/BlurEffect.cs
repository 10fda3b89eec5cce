// Stands in for the Standard Assets blur image effect (no picture; only switched on and off).
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}
