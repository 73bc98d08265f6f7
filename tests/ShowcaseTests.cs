/*
 * Checks the showcase viewer, which is registered, loaded and then driven by GUI clicks. Each
 * exhibit button replaces the single object tagged "Finish". Models turn 30 degrees a second about
 * y, animations stay at 0, and a click on "Modello 26" leaves the current exhibit in place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The showcase viewer (GestorePresentazioni) in the host's Showcase scene.
public class ShowcaseTests : EngineTest
{
	[Fact]
	public void EachButtonShowsOneExhibitModelsTurnAnimationsStayStill()
	{
		EngineHost.RegisterScene(ShowcaseScene.Name, ShowcaseScene.Build);
		SceneManager.LoadScene(ShowcaseScene.Name);
		EngineHost.RunFrame();

		GUI.Click("Modello 3");
		EngineHost.RunFrame();
		GameObject model = Assert.Single(GameObject.FindGameObjectsWithTag("Finish"));
		Assert.Equal("Modello 3(Clone)", model.name);
		Assert.Equal(Vector3.zero, model.transform.position);
		EngineHost.Run(1f);
		// After 1 s the model has turned 30 degrees, checked to one decimal place.
		Assert.Equal(30f, model.transform.eulerAngles.y, 1);

		GUI.Click("Anim 1");
		EngineHost.RunFrame();
		// Unity's bool check on the old model is false once it is destroyed.
		Assert.False(model);
		GameObject anim = Assert.Single(GameObject.FindGameObjectsWithTag("Finish"));
		Assert.Equal("Anim 1(Clone)", anim.name);
		EngineHost.Run(1f);
		Assert.Equal(0f, anim.transform.eulerAngles.y);

		GUI.Click("Modello 26");
		EngineHost.RunFrame();
		Assert.Same(anim, Assert.Single(GameObject.FindGameObjectsWithTag("Finish")));
	}
}
