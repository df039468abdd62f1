// Stand-in for PUN Classic's PhotonView, PunRPC, PhotonTargets and PhotonMessageInfo: RPCs reach the [PunRPC] methods on the views here.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum PhotonTargets
{
    All,
    Others,
    AllViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;

    /// <summary>
    /// The player whose ID is viewID / MAX_VIEW_IDS, or null for a scene view.
    /// </summary>
    public PhotonPlayer owner
    {
        get { return PhotonNetwork.FindPlayer(viewID / PhotonNetwork.MAX_VIEW_IDS); }
    }

    /// <summary>
    /// All runs here at once. AllViaServer comes back from the server in a later Update.
    /// Others, and RPCs to another player, reach no one here: the other clients are not in this process.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }

        switch (target)
        {
            case PhotonTargets.All:
                ExecuteRpc(methodName, parameters);
                break;
            case PhotonTargets.AllViaServer:
                PhotonNetwork.Enqueue(delegate
                {
                    if (this != null)
                    {
                        ExecuteRpc(methodName, parameters);
                    }
                });
                break;
        }
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }

        if (targetPlayer == PhotonNetwork.player)
        {
            ExecuteRpc(methodName, parameters);
        }
    }

    /// <summary>
    /// Calls every [PunRPC] method of that name on this object's behaviours, adding the
    /// PhotonMessageInfo as a last argument where the method takes one.
    /// </summary>
    private void ExecuteRpc(string methodName, object[] parameters)
    {
        PhotonMessageInfo info = new PhotonMessageInfo();
        bool found = false;

        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            HashSet<MethodInfo> called = new HashSet<MethodInfo>();
            for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true) || !called.Add(method.GetBaseDefinition()))
                    {
                        continue;
                    }

                    ParameterInfo[] infos = method.GetParameters();
                    object[] args = parameters;
                    if (infos.Length == parameters.Length + 1 && infos[infos.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                    {
                        args = new object[infos.Length];
                        Array.Copy(parameters, args, parameters.Length);
                        args[parameters.Length] = info;
                    }
                    else if (infos.Length != parameters.Length)
                    {
                        Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + parameters.Length + " argument(s).");
                        continue;
                    }

                    found = true;
                    try
                    {
                        method.Invoke(behaviour, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }

        if (!found)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute!");
        }
    }
}
