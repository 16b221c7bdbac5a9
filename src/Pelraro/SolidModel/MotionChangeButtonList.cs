/*
 * Extends a string-keyed button list so that a clicked button's key is passed to a figure view
 * model as the motion to set. The view model is fetched asynchronously through the messenger,
 * using the catalog entry chosen in the inspector for this component.
 */
using System;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.UI;
using UnityEngine;
using Whispered.ViewModel;

namespace Pelraro.SolidModel
{
    /// <summary>
    /// 押されたボタンのモーションをVMに伝えるクラス
    /// </summary>
    public class MotionChangeButtonList : StringArgButtonList
    {
        [SerializeField, Tooltip( "ビューモデルクラス" )]
        private ClassCatalog.VIEWMODEL ViewModelClassName;

        private IFigureViewModel ViewModel;

        protected override void Awake()
        {
            // Started without awaiting, so base initialization goes ahead while the view model
            // request is still pending.
            LoadViewModel();

            //ベースの初期化メソッドを呼ぶ
            base.Awake();
        }

        private async void LoadViewModel()
        {
            // ViewModelを読み込む
            var request = new InstanceRequest(
                    ClassCatalog.VIEWMODEL_CATALOG[ViewModelClassName],
                    this);

            var response = await Messenger.InstanceRequest( request );
            // The response is asked for the object belonging to this requester, which is cast to
            // the figure view model interface.
            ViewModel = (IFigureViewModel)response.GetRequestObject( this );
        }

        protected override void OnClick(string key)
        {
            ViewModel.SetMotion( key );
        }
    }
}
