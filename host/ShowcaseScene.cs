using UnityEngine;

// The showcase viewer's scene: a camera on the origin and GestorePresentazioni with its 25 exhibits
// (placeholder prefabs "Modello 1".."Modello 20" and "Anim 1".."Anim 5"), shown one at a time by `gui <text>`.
public static class ShowcaseScene
{
	public const string Name = "Showcase";

	public static void Build()
	{
		var exhibits = new GameObject[25];
		EngineHost.BeginAssets();
		for (int i = 0; i < exhibits.Length; i++)
			exhibits[i] = new GameObject(i < 20 ? "Modello " + (i + 1) : "Anim " + (i - 19));
		EngineHost.EndAssets();

		var camera = global::Build.At("Main Camera", new Vector3(0, 1, -5));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		global::Build.Obj("Presentazioni").AddComponent<GestorePresentazioni>().ListaPrefInst = exhibits;
	}
}
