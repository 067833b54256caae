/*
 * An empty component with no fields or callbacks.
 */
using UnityEngine;

public class iPhoneResumeHandler : MonoBehaviour 
{
	
}
