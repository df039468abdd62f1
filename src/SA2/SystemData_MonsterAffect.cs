/*
 * Declares a serializable monster-affect class adding no members to SystemData_Affect.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

namespace SA2
{
    [Serializable]
    public class SystemData_MonsterAffect : SystemData_Affect
    {
    }
}
