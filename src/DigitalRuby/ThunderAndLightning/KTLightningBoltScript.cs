/*
 * Subclass of LightningBoltScript that adds no members and inherits all of its behaviour.
 */
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class KTLightningBoltScript : LightningBoltScript
    {
    }
}
