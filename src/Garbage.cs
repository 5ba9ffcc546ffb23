/*
 * Defines an empty MonoBehaviour type that adds no behaviour.
 */
using UnityEngine;

public class Garbage : MonoBehaviour
{
}
