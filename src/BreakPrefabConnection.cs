/*
 * Removes this component as soon as it starts, even in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BreakPrefabConnection : MonoBehaviour {

	void Start () 
	{
        DestroyImmediate(this);
	}
}
