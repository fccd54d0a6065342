// Stand-in for Netcode for GameObjects: the peers of a network run in one process, and a Harmony
// prefix delivers each [Rpc] call to the same NetworkBehaviour type on the peers it targets.
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace Unity.Netcode
{
    public enum SendTo { Server, NotServer }

    [AttributeUsage(AttributeTargets.Method)]
    public class RpcAttribute : Attribute
    {
        public readonly SendTo Target;

        public RpcAttribute(SendTo target) => Target = target;
    }

    public class NetworkManager
    {
        public static NetworkManager Singleton;
        static List<NetworkManager> lastNetwork;
        internal List<NetworkManager> network;
        internal readonly List<NetworkBehaviour> behaviours = new List<NetworkBehaviour>();

        public bool IsHost { get; private set; }

        public void StartHost()
        {
            IsHost = true;
            network = lastNetwork = new List<NetworkManager> { this };
        }

        /// <summary>
        /// Joins the list of the last host started in this process instead of connecting through a
        /// transport; called before any StartHost, it adds to null and throws.
        /// </summary>
        public void StartClient() => (network = lastNetwork).Add(this);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        static NetworkBehaviour delivering;
        /// <summary>
        /// Unlike the real class, each behaviour is bound to whatever Singleton holds at the moment
        /// it is constructed.
        /// </summary>
        readonly NetworkManager manager = NetworkManager.Singleton;

        static NetworkBehaviour()
        {
            var harmony = new Harmony("Unity.Netcode");
            var prefix = new HarmonyMethod(typeof(NetworkBehaviour).GetMethod(nameof(Route), BindingFlags.Static | BindingFlags.NonPublic));
            foreach (var type in typeof(NetworkBehaviour).Assembly.GetTypes())
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.IsDefined(typeof(RpcAttribute)))
                        harmony.Patch(method, prefix);
        }

        public NetworkBehaviour() => manager.behaviours.Add(this);

        // Skips the call itself and runs the body only in the deliveries invoked here.
        static bool Route(NetworkBehaviour __instance, MethodBase __originalMethod, object[] __args)
        {
            if (ReferenceEquals(delivering, __instance))
            {
                delivering = null;
                return true;
            }
            var target = __originalMethod.GetCustomAttribute<RpcAttribute>().Target;
            foreach (var peer in __instance.manager.network)
                if (peer.IsHost == (target == SendTo.Server))
                    foreach (var behaviour in peer.behaviours)
                        if (behaviour.GetType() == __instance.GetType())
                        {
                            delivering = behaviour;
                            __originalMethod.Invoke(behaviour, __args);
                        }
            return false;
        }
    }
}
