/*
 * Finds the nearest EffectSettings by searching each ancestor's children upward, then sends it a
 * blank CollisionInfo on start and on every later enable.
 */
using UnityEngine;

public class OnStartSendCollision : MonoBehaviour
{
    private EffectSettings effectSettings;
    private bool isInitialized = false;

    /// <summary>
    /// Recurses one parent at a time until a parent's subtree yields an EffectSettings; at the root
    /// the search stops and the field stays null.
    /// </summary>
    private void GetEffectSettingsComponent(Transform tr)
    {
        var parent = tr.parent;

        if (parent != null)
        {
            effectSettings = parent.GetComponentInChildren<EffectSettings>();
            if (effectSettings == null)
                GetEffectSettingsComponent(parent.transform);
        }
    }

    void Start()
    {
        GetEffectSettingsComponent(transform);
        effectSettings.OnCollisionHandler(new CollisionInfo());
        isInitialized = true;
    }

    void OnEnable()
    {
        // OnEnable runs before Start and before the lookup, so isInitialized makes the first
        // report come from Start alone.
        if (isInitialized) effectSettings.OnCollisionHandler(new CollisionInfo());
    }
}
