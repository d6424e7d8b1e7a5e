using UnityEngine;

/// <summary>
/// Marks the spin wheel's tap power bar. LuckyWheel shows and hides its object and fills the
/// bar's image itself, so the component holds nothing.
/// </summary>
public class ProgressBar_Controller : MonoBehaviour
{

}
