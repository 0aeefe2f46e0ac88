using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the game's own code relies on from the engine: its singletons and its timed coroutines.</summary>
    public class EngineTests
    {
        [Fact]
        public void SingletonFindsOrMakesItsObjectKeepsItAcrossScenesAndADuplicateDestroysItself()
        {
            Engine.Reset();
            var first = UserManager.Instance;
            Assert.Same(first, UserManager.Instance);

            var duplicate = new GameObject("duplicate").AddComponent<UserManager>();
            Engine.Frame();
            Assert.True(duplicate == null);

            Engine.RegisterScene("Empty", () => { });
            SceneManager.LoadScene("Empty");
            Engine.Run(0.1f);
            Assert.False(first == null);
            Assert.Same(first, UserManager.Instance);
        }

        [Fact]
        public void TutorialStepWaitsItsTimeBeforeTheStateMovesOn()
        {
            Engine.Reset();
            var fsm = new GameObject("Tutorial").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("block", new AnimBlockScreen { time = 1f }).AddTransition(Fsm.FinishedEvent, "next");
            fsm.Fsm.AddState("next");

            Engine.Run(0.5f);
            Assert.Equal("block", fsm.ActiveStateName);
            Engine.Run(0.6f);
            Assert.Equal("next", fsm.ActiveStateName);
        }
    }
}
