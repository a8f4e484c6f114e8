using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void J1_Splash_DrawsLogoMakesLoaderOnceAndLoadsMenu()
	{
		EngineHost.ScreenSize(1024, 768);
		Load(0, 1);
		Load(0, 1);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(WhatToLoad)));
		Assert.NotNull(Find<FPSLimitter>());
		var logo = EngineHost.GuiDraws.Find(d => d.Texture == Find<Splash>().logo);
		Assert.True(logo.Rect.width <= 1024 && logo.Rect.height <= 768 && logo.Rect.width <= Find<Splash>().logo.width);
		EngineHost.Step(5);
		Assert.Equal(0, Application.loadedLevel);
		EngineHost.Step(6);
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(Find<WhatToLoad>());
	}
}
