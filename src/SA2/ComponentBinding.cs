/*
 * Pairs a MonoBehaviour reference with a method name as one serializable value.
 */
using System;
using UnityEngine;


namespace SA2
{
  [Serializable]
  public struct ComponentBinding
  {
    public MonoBehaviour component;
    public string method;
  }
}
