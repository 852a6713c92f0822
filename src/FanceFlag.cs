/*
 * Component holding an editable int array named include, with no behaviour.
 */
using UnityEngine;

public class FanceFlag : MonoBehaviour
{

	public int[] include;
}
