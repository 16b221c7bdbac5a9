using System.Collections.Generic;
using System.Linq;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using UniRx;
using UnityEngine;
using Whispered.View.Top;
using Xunit;

namespace Whispered.Tests
{
    /// <summary>Pelraro.SceneManager on SceneOperationRequest chains.</summary>
    public class SceneNavigationTests : GameTest
    {
        [Fact]
        public void MoveComesFirstAndTheLoadingWindowWaitsForEachSceneView()
        {
            GameObject statusView = null;
            Host.RegisterScene("Top", () => Make("TopView", typeof(MenuView)));
            Host.RegisterScene("Menu", () => Make("MenuView", typeof(MenuView)));
            Host.RegisterScene("Status", () => { statusView = Make("StatusView", typeof(MenuView)); statusView.SetActive(false); });
            Host.Boot(null);
            var loading = LoadingWindowManager.Instance.gameObject;

            Messenger.Publish(SceneOperationRequest.CreateSceneRequest(new Dictionary<string, SceneOperation>
            {
                { "Menu", SceneOperation.Add }, { "Status", SceneOperation.Add }, { "Top", SceneOperation.Move },
            }));
            Assert.True(loading.activeSelf);
            Assert.True(Host.StepUntil(() => LoadedScenes.Length == 3));
            Assert.Equal("Top", LoadedScenes[0]);
            Assert.Equal(new[] { "Menu", "Status", "Top" }, LoadedScenes.OrderBy(s => s));
            Assert.Equal("Top", ActiveScene);
            Assert.True(loading.activeSelf);

            statusView.SetActive(true);
            Assert.False(loading.activeSelf);

            // An Add of an open scene is skipped, and with nothing to load the window is hidden again.
            Messenger.Publish(new SceneOperationRequest("Menu", SceneOperation.Add));
            Frames(5);
            Assert.Equal(3, LoadedScenes.Length);
            Assert.False(loading.activeSelf);
            AssertNoErrors();
        }

        [Fact]
        public void UnloadClosesOnlyAnOpenScene()
        {
            Host.RegisterScene("Top", () => Make("TopView", typeof(MenuView)));
            Host.RegisterScene("Menu", () => Make("MenuView", typeof(MenuView)));
            Host.Boot(null);
            Messenger.Publish(SceneOperationRequest.CreateSceneRequest(new Dictionary<string, SceneOperation>
            {
                { "Top", SceneOperation.Move }, { "Menu", SceneOperation.Add },
            }));
            Assert.True(Host.StepUntil(() => LoadedScenes.Length == 2));

            Messenger.Publish(new SceneOperationRequest("Status", SceneOperation.Unload));
            Messenger.Publish(new SceneOperationRequest("Menu", SceneOperation.Unload));
            Assert.True(Host.StepUntil(() => LoadedScenes.Length == 1));
            Assert.Equal(new[] { "Top" }, LoadedScenes);
            AssertNoErrors();
        }

        [Fact]
        public void ARequestEndsOnItsOwnReplyPublishedAFrameLaterAfterAnotherRequestersReply()
        {
            Host.Boot(null);
            var request = new InstanceRequest("AnsweredLater", this);
            using (Messenger.Receive<InstanceRequest>().Where(r => r == request).DelayFrame(1).Subscribe(r =>
            {
                Messenger.Publish(new InstanceResponse(new InstanceRequest("AnsweredLater", new object()), "other"));
                Messenger.Publish(new InstanceResponse(r, "mine"));
            }))
            {
                var instance = Messenger.InstanceRequest(request);
                var once = Messenger.RequestOnceTime<InstanceRequest, InstanceResponse>(request);
                Frames(3);
                Assert.True(instance.IsCompleted && once.IsCompleted);
                Assert.Equal("mine", instance.Result.GetRequestObject(this));
            }
            AssertNoErrors();
        }
    }
}
