using UnityEngine;
using System;

public class Food : MonoBehaviour
{
    /// <summary>
    /// Event called when this food is destroyed
    /// </summary>
    public Action onFoodEaten;
    /// <summary>
    /// Store if has a box collider
    /// </summary>
    BoxCollider myBoxCollider;
    /// <summary>
    /// Store if has a sphere collider
    /// </summary>
    SphereCollider mySphereCollider;
    /// <summary>
    /// Store if has a rigidbody
    /// </summary>
    Rigidbody myRigidbody;

    /// <summary>
    /// Colliders and rigidbody are optional; missing ones stay null and Pick and Drop skip them.
    /// </summary>
    void Awake()
    {
        if (this.GetComponent<Rigidbody>())
        {
            myRigidbody = this.GetComponent<Rigidbody>();
        }
        if (this.GetComponent<BoxCollider>())
        {
            myBoxCollider = this.GetComponent<BoxCollider>();
        }
        if (this.GetComponent<SphereCollider>())
        {
            mySphereCollider = this.GetComponent<SphereCollider>();
        }
    }

    void OnDestroy()
    {
        // Fires on any destroy, including scene unload, not only after EatFood.
        if (onFoodEaten != null)
        {
            onFoodEaten();
        }
    }

    /// <summary>
    /// Method called when Pick
    /// </summary>
    public void Pick()
    {
        // Turns off collisions and physics so the food moves only with its transform until Drop.
        if (mySphereCollider)
            mySphereCollider.enabled = false;
        if (myBoxCollider)
            myBoxCollider.enabled = false;
        if (myRigidbody)
            myRigidbody.isKinematic = true;
    }
    /// <summary>
    /// Method called when Drop
    /// </summary>
    public void Drop()
    {
        if (mySphereCollider)
            mySphereCollider.enabled = true;
        if (myBoxCollider)
            myBoxCollider.enabled = true;
        if (myRigidbody)
            myRigidbody.isKinematic = false;

        // The ray starts 10 units up, so y=2 starts at y=12. The food moves to the first surface
        // hit below, and stays put if nothing is hit.
        Vector3 aboveFood = this.transform.position + new Vector3(0f, 10f, 0f);
        RaycastHit hit;
        if (Physics.Raycast(aboveFood, Vector3.down, out hit, Mathf.Infinity))
        {
            this.transform.position = hit.point;
        }
    }
    /// <summary>
    /// Method called when eat this food
    /// </summary>
    public void EatFood()
    {
        bl_MiniMapItem MiniIcon = this.GetComponent<bl_MiniMapItem>();
        if (MiniIcon != null)
        {
            // The minimap icon is removed before the network destroy is requested.
            MiniIcon.DestroyItem(true);
            Destroy(MiniIcon);
        }

        if (this.GetComponent<NetworkFood>()) //Destroy this food for all players if this is a multiplayer game
            this.GetComponent<NetworkFood>().DestroySelf();
    }

    public void RequestOwnership()
    {
        if (this.GetComponent<NetworkFood>())
            this.GetComponent<NetworkFood>().RequestOwnership();
    }
}
