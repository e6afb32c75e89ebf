/*
 * Declares an empty component with no fields or behaviour.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class TestLogin : MonoBehaviour
{
}
