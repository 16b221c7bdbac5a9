/*
 * Repositions the figure camera rig whenever a FigureMotionChangeRequest arrives over Messenger.
 * The camera is switched off, and the stage and camera are reset to neutral. The aiming cube is
 * moved to a per-motion point, and the stage is shifted for motions that need an offset. The
 * camera is turned back on after a short delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks;
using Pelraro.Camera;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;

namespace Whispered.View.Training
{
    public class ModelPivotSetter : MonoBehaviour
    {
        [SerializeField]
        private GameObject CenterCube;

        [SerializeField]
        private Camera FigureCamera;

        [SerializeField]
        private GameObject FigureStage;

        private static readonly Vector3 NEWTRAL_POSITION = new Vector3(0, 0, -1000);
        private static readonly Vector3 NEWTRAL_RORATION = Vector3.zero;
        /// <summary>
        /// Keyed by the request's trigger; a trigger not listed here leaves CenterCube where the
        /// previous motion put it, and the empty key covers an empty trigger.
        /// </summary>
        private static readonly Dictionary<string, Vector3> FIGURE_PIVOT = new Dictionary<string, Vector3>
        {
            {"", new Vector3(0, 120, -600) },
            {"Stay1", new Vector3(0, 120, -600)},
            {"BackExtension", new Vector3(0, 200, -750) },
            {"SitUp", new Vector3(0, 200, -470)},
            {"FrontBridge", new Vector3(0, 200, -750)},
            {"ReversePlanck", new Vector3(0, 200, -450)},
            {"SideElbowBridge", new Vector3(0, 200, -590)},
            {"Squat", new Vector3(0, 120, -600)},
            {"Rang", new Vector3(0, 120, -600)},
            {"PushUp", new Vector3(0, 200, -750)},
        };

        /// <summary>
        /// Only motions listed here move the stage; all others keep the origin position set at the
        /// start of ChangeMotion.
        /// </summary>
        private static readonly Dictionary<string, Vector3> FIGURE_OFFSET = new Dictionary<string, Vector3>
        {
            {"SideElbowBridge", new Vector3(-100, 0, 0)},
        };

        private void Awake()
        {
            RegistMessageBroker();
        }

        private void RegistMessageBroker()
        {
            // AddTo(this) ends the subscription when this GameObject is destroyed.
            Messenger.Receive<FigureMotionChangeRequest>().Subscribe(ChangeMotion).AddTo(this);
        }

        private async void ChangeMotion(FigureMotionChangeRequest req)
        {
            string trigger = req.Trigger;

            // カメラを切る
            FigureCamera.gameObject.SetActive(false);

            // Reset before the lookups so that the previous motion's stage offset does not carry
            // over to the next motion.
            FigureStage.transform.position = Vector3.zero;
            FigureCamera.transform.position = NEWTRAL_POSITION;
            FigureCamera.transform.localEulerAngles = NEWTRAL_RORATION;

            if (FIGURE_PIVOT.ContainsKey(trigger))
            {
                // CenterCubeの中心を見るように
                CenterCube.transform.position = FIGURE_PIVOT[trigger];
            }

            if(FIGURE_OFFSET.ContainsKey(trigger))
            {
                FigureStage.transform.position = FIGURE_OFFSET[trigger];
            }

            // ステージの座標移動を待つため、数フレームずらす
            await UniTask.Delay(400);

            // カメラをON
            FigureCamera.gameObject.SetActive(true);
        }
    }
}
