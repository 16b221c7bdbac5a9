// Stand-in for Unity's UnityEngine.LowLevel.PlayerLoop and the UnityEngine.PlayerLoop phase types.
// The default loop holds the engine's own steps (see Engine in Host.cs) in Unity's phase order;
// UniTask's PlayerLoopHelper reads it, inserts its runners and sets it back.
using System;

namespace UnityEngine.LowLevel
{
    public struct PlayerLoopSystem
    {
        public delegate void UpdateFunction();

        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public UpdateFunction updateDelegate;
        public IntPtr updateFunction;
        public IntPtr loopConditionFunction;

        public override string ToString() { return type != null ? type.Name : "null"; }
    }

    public class PlayerLoop
    {
        static PlayerLoopSystem s_Current = GetDefaultPlayerLoop();

        public static PlayerLoopSystem GetCurrentPlayerLoop() { return s_Current; }
        public static void SetPlayerLoop(PlayerLoopSystem loop) { s_Current = loop; }

        static PlayerLoopSystem Step<T>(PlayerLoopSystem.UpdateFunction run)
        {
            return new PlayerLoopSystem { type = typeof(T), updateDelegate = run, subSystemList = new PlayerLoopSystem[0] };
        }

        static PlayerLoopSystem Phase<T>(params PlayerLoopSystem[] steps)
        {
            return new PlayerLoopSystem { type = typeof(T), subSystemList = steps };
        }

        /// <summary>
        /// Each step here runs a managed updateDelegate and leaves updateFunction zero. Each phase
        /// holds only one or a few steps, and PreUpdate holds none. Unity's default loop lists many
        /// more steps per phase, and its native steps run through updateFunction pointers rather
        /// than delegates.
        /// </summary>
        public static PlayerLoopSystem GetDefaultPlayerLoop()
        {
            return new PlayerLoopSystem
            {
                subSystemList = new[]
                {
                    Phase<UnityEngine.PlayerLoop.Initialization>(
                        Step<UnityEngine.PlayerLoop.Initialization.PlayerUpdateTime>(Engine.UpdateTime)),
                    Phase<UnityEngine.PlayerLoop.EarlyUpdate>(
                        Step<UnityEngine.PlayerLoop.EarlyUpdate.UpdatePreloading>(Engine.CompleteLoads)),
                    Phase<UnityEngine.PlayerLoop.FixedUpdate>(
                        Step<UnityEngine.PlayerLoop.FixedUpdate.ScriptRunDelayedFixedFrameRate>(Engine.DelayedFixedFrameRate)),
                    Phase<UnityEngine.PlayerLoop.PreUpdate>(),
                    Phase<UnityEngine.PlayerLoop.Update>(
                        Step<UnityEngine.PlayerLoop.Update.ScriptRunBehaviourUpdate>(Engine.BehaviourUpdate),
                        Step<UnityEngine.PlayerLoop.Update.ScriptRunDelayedDynamicFrameRate>(Engine.DelayedDynamicFrameRate),
                        Step<UnityEngine.PlayerLoop.Update.ScriptRunDelayedTasks>(Engine.DelayedTasks)),
                    Phase<UnityEngine.PlayerLoop.PreLateUpdate>(
                        Step<UnityEngine.PlayerLoop.PreLateUpdate.ScriptRunBehaviourLateUpdate>(Engine.BehaviourLateUpdate)),
                    Phase<UnityEngine.PlayerLoop.PostLateUpdate>(
                        Step<UnityEngine.PlayerLoop.PostLateUpdate.UpdateAudio>(Engine.UpdateAudio),
                        Step<UnityEngine.PlayerLoop.PostLateUpdate.DestroyObjects>(Engine.DestroyPending),
                        Step<UnityEngine.PlayerLoop.PostLateUpdate.PlayerSendFrameComplete>(Engine.EndOfFrame)),
                },
            };
        }
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization { public struct PlayerUpdateTime { } }
    public struct EarlyUpdate { public struct UpdatePreloading { } }
    public struct FixedUpdate { public struct ScriptRunDelayedFixedFrameRate { } }
    public struct PreUpdate { }
    public struct Update
    {
        public struct ScriptRunBehaviourUpdate { }
        public struct ScriptRunDelayedDynamicFrameRate { }
        public struct ScriptRunDelayedTasks { }
    }
    public struct PreLateUpdate { public struct ScriptRunBehaviourLateUpdate { } }
    public struct PostLateUpdate
    {
        public struct UpdateAudio { }
        public struct DestroyObjects { }
        public struct PlayerSendFrameComplete { }
    }
}
