/*
 * Drives the main menu and tutorial through the input stub and button events. It also checks that
 * one LoadingSceneManager persists and that the match singletons point at the newest scene's
 * objects. A requested scene is built only at the start of a later frame. So tests that submit and
 * then read the active scene run two frames.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuKeepsStartSelectedAndSubmitOpensTheTutorial()
    {
        Game.Start(2, Scenes.MAIN_MENU);
        // With the selection cleared, one frame must give it back to Start.
        EventSystem.current.SetSelectedGameObject(null);
        Game.Run(0);
        Assert.Equal("Start", EventSystem.current.currentSelectedGameObject.name);
        Input.PressButton("Submit");
        // Submit is down only in the first of these two frames, and the scene it requests is built
        // in a later one.
        Game.Run(2 * EngineLoop.FRAME_TIME);
        Assert.Equal("Tutorial", SceneManager.activeSceneName);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        Game.Start(2, Scenes.MAIN_MENU);
        Game.Get<Button>("Exit").onClick.Invoke();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SlidesStepWithSubmitAndCancelThenStartTheMatch()
    {
        Game.Start(2, "Tutorial");
        InstructionsController instructions = Game.Get<InstructionsController>("Instructions");
        Input.PressButton("Submit");
        // One frame with Submit down moves from the first slide to the second.
        Game.Run(0);
        Assert.True(instructions.slides[1].activeSelf && !instructions.slides[0].activeSelf);
        Input.PressButton("Cancel");
        Game.Run(0);
        Assert.True(instructions.slides[0].activeSelf && !instructions.slides[1].activeSelf);
        // From the first slide, two Next clicks make the play button visible.
        Game.Get<Button>("Next").onClick.Invoke();
        Game.Get<Button>("Next").onClick.Invoke();
        Assert.True(instructions.play.gameObject.activeSelf);
        Input.PressButton("Submit");
        Game.Run(2 * EngineLoop.FRAME_TIME);
        Assert.Equal("SceneManager", SceneManager.activeSceneName);
    }

    [Fact]
    public void OneLoadingSceneManagerStaysAcrossScenes()
    {
        Game.Start(2, Scenes.MAIN_MENU);
        LoadingSceneManager first = LoadingSceneManager.Instance;
        first.LoadScene("Tutorial");
        Game.Run(0);
        Assert.Same(first, LoadingSceneManager.Instance);
        // The load must create no second LoadingSceneManager anywhere among the objects.
        Assert.Single(EngineLoop.Objects, o => o.GetComponent<LoadingSceneManager>());
    }

    [Fact]
    public void SingletonsOfAFinishedMatchAreReplacedByTheNextOne()
    {
        Game.Start();
        // Reloading the match scene from a running match must leave each singleton on the new
        // scene's object, which GameObject.Find returns.
        LoadingSceneManager.Instance.LoadScene("SceneManager");
        Game.Run(0);
        Assert.Same(GameObject.Find("GameManager"), GameManager.Instance.gameObject);
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.Same(GameObject.Find("BulletPool"), BulletPool.Instance.gameObject);
        Assert.Same(GameObject.Find("AudioManager"), AudioManager.Instance.gameObject);
    }
}
