/*
 * Drives the game through text commands and checks the resulting state. Each test swaps console
 * output for a fresh StringWriter, loads a scene with Program.Load, and feeds commands such as
 * wait, tap, press, drag, key and pref to Program.Run. It then asserts on the scenes' singleton
 * fields, on FrameLoop.objects, and on how often a line appears in the captured output. The
 * writer, the singletons, FrameLoop.objects and static flags like CrossPromo.presentcrossPromo are
 * shared across tests, which is why the assembly attribute turns off parallel runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a scene through the example and plays it with the example's commands.
public class GameTests
{
	/// <summary>
	/// Holds only what was written since the last Play. It is null until the first Play, so Count
	/// must not be called before one.
	/// </summary>
	static StringWriter output;
	/// <summary>
	/// Reads _instance on every access rather than caching it, so it reflects whatever instance is
	/// current when the test asserts, including after a second Play in the same test.
	/// </summary>
	static DecorationManager D { get { return DecorationManager._instance; } }
	static MakeCake M { get { return MakeCake._instance; } }

	/// <summary>
	/// Console output is redirected before loading, so anything logged during the load is counted
	/// too. The scene is split on spaces, so "make 1 APPLE" becomes the three arguments "make", "1"
	/// and "APPLE".
	/// </summary>
	static void Play(string scene, params string[] commands)
	{
		Console.SetOut(output = new StringWriter());
		Program.Load(scene.Split(' '));
		Run(commands);
	}

	/// <summary>
	/// Commands run strictly in the given order, so a wait has fully taken effect before the next
	/// tap or drag is sent.
	/// </summary>
	static void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	/// <summary>
	/// FindLast returns the most recently added match, such as the newest candiesPrefab(Clone)
	/// after several spawns, and null when no object has that name.
	/// </summary>
	static GameObject Find(string name) { return FrameLoop.objects.FindLast(o => o.name == name); }

	/// <summary>
	/// Counts non-overlapping occurrences by splitting: "a x b x" split on "x" gives three pieces,
	/// so the result is 2.
	/// </summary>
	static int Count(string text) { return output.ToString().Split(text).Length - 1; }

	[Fact]
	public void DecoratingStartMutesShowsBannerAndTheOpeningPopupThatUnlocksTheIcing()
	{
		// Waiting 2.9 seconds stops just short of the opening popup's end, so the extra 0.1
		// seconds below crosses the moment the icing category unlocks.
		Play("decorate 2", "wait 2.9");
		Assert.Equal(0, AudioListener.volume);
		Assert.True(GoogleMobileAdsDemoScript._instance.bannerView.shown);
		Assert.False(MoreApps._instance.moreAppsButton.activeSelf);
		Assert.False(CrossPromo._instance.promoImage.gameObject.activeSelf);
		Assert.Equal("Select the icing for your cake!", D.tutorialLabel.text);
		Assert.False(D.cakeElements[0].enableMe);
		Run("wait 0.1");
		Assert.True(D.cakeElements[0].enableMe);
		Assert.False(D.popupOn);
	}

	[Fact]
	public void CategoryTapShowsItsScrollHolderAndHintUntilDoneAndLockedOnesIgnoreIt()
	{
		// Tapping cakeElements[1] before the icing is placed is ignored, so the bottom holder
		// stays hidden.
		Play("decorate 2", "wait 3", "tap cakeElements[1]");
		Assert.False(D.bottomHolder.activeSelf);
		Run("tap cakeElements[0]");
		Assert.True(D.scrollHolders[0].activeSelf);
		Assert.False(D.scrollHolders[1].activeSelf);
		Assert.True(D.scrollTut.activeSelf);
		// Once the icing is placed, category 1 unlocks, and opening it closes category 0's holder,
		// so only one holder shows at a time.
		Run("press 1 BigIcing", "wait 1", "tap cakeElements[1]");
		Assert.True(D.scrollHolders[1].activeSelf);
		Assert.False(D.scrollHolders[0].activeSelf);
		Run("tap cakeElements[0]");
		Assert.False(D.scrollTut.activeSelf);
	}

	[Fact]
	public void BigIcingFliesToTheCakeThenGoesOnToHalfIcingOrCandiesByLevel()
	{
		// A press made during the first three seconds leaves moveBigIcing without a sprite.
		Play("decorate 2", "press 3 BigIcing", "wait 3");
		Assert.Null(D.moveBigIcing.sprite);
		// The icing lands between 0.4 and 0.5 seconds after the press; the extra 0.1 seconds below
		// crosses that point.
		Run("press 3 BigIcing", "press 1 BigIcing", "wait 0.4");
		Assert.Null(D.bigIcingOfCake.sprite);
		Run("wait 0.1");
		Assert.Equal("fullIcingImages[2]", D.bigIcingOfCake.sprite.name);
		Assert.Equal(new Vector3(-0.1f, -0.03f, 0), D.moveBigIcing.transform.localPosition);
		Assert.Equal(1, D.starParticle.plays);
		Assert.Equal(1, D.bigIcingOfCake.audio.plays);
		Assert.True(D.cakeElements[1].enableMe);
		Assert.False(D.cakeElements[2].enableMe);
		Assert.Equal("halfIcing", D.handTool.animation.playing);
		// At level 4, half icing is skipped: candies unlock right after big icing, and the hand
		// plays a different animation.
		Play("decorate 4", "wait 3", "press 1 BigIcing");
		Assert.True(D.cakeElements[2].enableMe);
		Assert.Equal("candiesHeart", D.handTool.animation.playing);
	}

	[Fact]
	public void HalfIcingFliesToTheCakeAndUnlocksTheCandies()
	{
		Play("decorate 2", "wait 3", "press 1 BigIcing", "wait 1", "press 2 HalfIcing", "wait 0.5");
		Assert.Equal("halfIcingImages[1]", D.halfIcingOfCake.sprite.name);
		Assert.Equal(1, D.halfIcingOfCake.audio.plays);
		Assert.True(D.cakeElements[2].enableMe);
		Assert.Equal("candies", D.handTool.animation.playing);
	}

	[Fact]
	public void CandiesFlyToTheSpotAndStayOnlyWhereDroppedOnTheCake()
	{
		// The asserted sprite name is the one that this selection produces.
		Play("decorate 4", "wait 3", "press 1 BigIcing", "wait 1", "press 2-3 CandiesSelect", "wait 0.5");
		GameObject candy = Find("candiesPrefab(Clone)");
		Assert.Equal("candiesImages[6]", candy.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(D.candiesSprite.transform.position, candy.transform.position);
		Assert.Equal(1, candy.audio.plays);
		Assert.True(D.repositionTut.activeSelf);
		// Dropping a candy at 3 3 misses the cake. The assert below relies on the object's bool
		// conversion turning false once it is destroyed.
		Run("wait 1", "drag candiesPrefab(Clone) 3 3");
		Assert.False(candy);
		Assert.False(D.repositionTut.activeSelf);
		Assert.True(D.cakeElements[3].enableMe);
		Run("wait 1");
		// Each of the four drop points is on the cake, so every spawned candy is kept; the count
		// below confirms all four remain.
		foreach (string spot in new[] { "-1 0.8", "1 0.8", "-1 -0.8", "1 -0.8" })
		{
			Run("press 1-1 CandiesSelect", "wait 0.5", "drag candiesPrefab(Clone) " + spot);
			Assert.True(Find("candiesPrefab(Clone)").activeSelf);
		}
		Assert.Equal(4, FrameLoop.objects.FindAll(o => o.name == "candiesPrefab(Clone)").Count);
	}

	[Fact]
	public void WafersUnlockTheCandlesWhichUnlockEverything()
	{
		// The first tap on cakeElements[4] comes before wafers are placed and is ignored; the tap
		// on cakeElements[3] then places the wafer.
		Play("decorate 4", "wait 3", "press 1 BigIcing", "wait 1", "press 1-1 CandiesSelect", "wait 1",
			"drag candiesPrefab(Clone) 0 0", "wait 1", "tap cakeElements[4]", "tap cakeElements[3]", "wait 0.5");
		Assert.Equal("wafers", Find("candiesPrefab(Clone)").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(new Vector3(0.7f, 0.7f, 1), Find("candiesPrefab(Clone)").transform.localScale);
		Assert.True(D.cakeElements[4].enableMe);
		Assert.False(D.allEnabled);
		// The candles open only after the wafer's 0.5-second flight plus another 0.5 seconds; at
		// that point every category is unlocked.
		Run("wait 0.5", "tap cakeElements[4]");
		Assert.True(D.candleHolder.activeSelf);
		Assert.True(D.nextBtn.activeSelf);
		Assert.True(Array.TrueForAll(D.cakeElements, e => e.enableMe));
		Run("tap cakeElements[7]", "wait 0.5");
		Assert.Equal("candlesImages[2]", Find("candiesPrefab(Clone)").GetComponent<SpriteRenderer>().sprite.name);
		// Tapping the candle category again closes its holder.
		Run("tap cakeElements[4]");
		Assert.False(D.candleHolder.activeSelf);
	}

	[Fact]
	public void FinishingBringsEatModeThenThePopupAndAnInterstitialAndAfterItTheButtons()
	{
		// Pressing next 0.1 seconds in, while the popup is up, does not finish the decoration.
		Play("decorate 2", "wait 0.1", "press next CompletedDecoration");
		Assert.False(D.finishedDecoration);
		Run("wait 3", "press next CompletedDecoration");
		Assert.True(D.eatCake.activeSelf);
		Assert.Equal(new Vector3(0, -3.22f, 0), D.fullCake.transform.position);
		Assert.Equal(1, D.decorationParticle.plays);
		Assert.Equal(1, D.decorationCompleteAudio.plays);
		Run("wait 0.5");
		Assert.Equal("Click on the cake to eat!", D.tutorialLabel.text);
		// The interstitial appears between 0.5 and 1.5 seconds after finishing, and the buttons
		// follow about two seconds later.
		Assert.Equal(0, Count("interstitial shown"));
		Run("wait 1");
		Assert.Equal(1, Count("interstitial shown"));
		Assert.False(D.rateBtn.activeSelf);
		Run("wait 2");
		Assert.True(D.nextBtnToComplete.activeSelf && D.rateBtn.activeSelf && D.fbLikeBtn.activeSelf);
	}

	[Fact]
	public void EatingBitesASliceOnceAndOpensTheMouthOnlyInLevelTwo()
	{
		// The tap one second after finishing comes too early and leaves the slice untouched.
		Play("decorate 2", "wait 3", "press next CompletedDecoration", "wait 1", "tap slice[0]");
		CutCake slice = Find("slice[0]").GetComponent<CutCake>();
		Assert.False(slice.myRenderer.enabled);
		// The second tap checks that a slice is eaten only once: the bite sound plays a single
		// time and both colliders stay off.
		Run("wait 3", "tap slice[0]", "tap slice[0]");
		Assert.True(slice.myRenderer.enabled && slice.toBeDeactiveatedAlong[0].enabled);
		Assert.False(slice.collider2D.enabled || slice.toBeDeactiveatedAlong[0].collider2D.enabled);
		Assert.Equal(1, slice.audio.plays);
		Assert.True(D.openMouth.activeSelf);
		// Biting another slice 0.3 seconds later keeps the mouth open; it closes only after the
		// last bite has had its full time.
		Run("wait 0.3", "tap slice[2]", "wait 0.3");
		Assert.True(D.openMouth.activeSelf);
		Run("wait 0.2");
		Assert.True(D.closeMouth.activeSelf);
		Assert.False(D.openMouth.activeSelf);
		// At level 4, a bite leaves the slice's renderer on and never opens the mouth.
		Play("decorate 4", "wait 3", "press next CompletedDecoration", "wait 4", "tap slice[2]");
		Assert.True(Find("slice[2]").GetComponent<SpriteRenderer>().enabled);
		Assert.False(D.openMouth.activeSelf);
	}

	[Fact]
	public void DoneEatingHidesTheBannerAndLoadsTheMenuASecondLater()
	{
		// Pressing done one second in is ignored, so the banner stays shown.
		Play("decorate 2", "wait 3", "press next CompletedDecoration", "wait 1", "press done CompletedEating");
		Assert.True(GoogleMobileAdsDemoScript._instance.bannerView.shown);
		// The menu loads one second after done: nothing has loaded at 0.9 seconds, and it has
		// loaded at 1.0.
		Run("wait 3", "press done CompletedEating", "wait 0.9");
		Assert.False(GoogleMobileAdsDemoScript._instance.bannerView.shown);
		Assert.Equal(0, Count("LoadLevel 0"));
		Run("wait 0.1");
		Assert.Equal(1, Count("LoadLevel 0"));
	}

	[Fact]
	public void LikeOpensThePageAndTheRatePanelBlocksButtonsUntilTheBackKeyClosesIt()
	{
		Play("decorate 2", "wait 3", "press like FbLink");
		Assert.Equal(1, Count("OpenURL https://www.facebook.com/exampledeveloper?fref=ts"));
		// Half a second into its tween, the rate panel has scaled to 0.5.
		Run("press rate RateBtn", "wait 0.5");
		Assert.True(RateMe.rateMeOn);
		Assert.Equal(0.5f, D.ratePanelTween.transform.localScale.x, 2);
		// While the rate panel is open, like and next are both ignored, which the OpenURL count of
		// 1 confirms. Escape closes the panel instead of loading a level.
		Run("press like FbLink", "press next CompletedDecoration", "key escape");
		Assert.Equal(1, Count("OpenURL"));
		Assert.False(D.finishedDecoration);
		Assert.False(D.ratePanel.activeSelf || RateMe.rateMeOn);
		Assert.Equal(0, Count("LoadLevel"));
	}

	[Fact]
	public void BackKeyLoadsTheMenuUnlessTheCrossPromoShows()
	{
		// Runs the same check in both the decorating scene and the making scene.
		foreach (string scene in new[] { "decorate 2", "make 1 APPLE" })
		{
			Play(scene, "key escape");
			Assert.Equal(1, Count("LoadLevel 0"));
			CrossPromo.presentcrossPromo = true;
			// The finally block resets the static flag even if Run throws, so later tests start
			// without the cross promo.
			try { Run("key escape"); }
			finally { CrossPromo.presentcrossPromo = false; }
			// The count is still 1, so the second escape, pressed while the cross promo showed,
			// loaded nothing.
			Assert.Equal(1, Count("LoadLevel 0"));
		}
	}

	[Fact]
	public void ResolutionFixerPinsXAndUIViewportFitsItsCameraBetweenItsCorners()
	{
		Play("decorate 2", "wait 0.1");
		// Compares the text form of the position rather than the vector itself.
		Assert.Equal("(2, 4, 0)", Find("resolutionFixer").transform.position.ToString());
		Camera ui = Find("uiCamera").GetComponent<Camera>();
		Assert.Equal(0.25f, ui.rect.x, 3);
		Assert.Equal(0.2f, ui.rect.y, 3);
		Assert.Equal(0.5f, ui.rect.width, 3);
		Assert.Equal(0.6f, ui.rect.height, 3);
		Assert.Equal(0.6f, ui.orthographicSize, 3);
	}

	/// <summary>
	/// Waits two seconds for the egg hint, adds the six ingredients in the only order that is
	/// accepted, then waits three seconds for the spoon.
	/// </summary>
	static void ToSpoon(string scene)
	{
		Play(scene, "wait 2", "drag egg 0 0", "drag oil 0 0", "drag flour 0 0", "drag bakingPowder 0 0", "drag sugar 0 0", "drag milk 0 0", "wait 3");
	}

	/// <summary>
	/// Six valid stirs, then a 10.5-second wait for pouring and the banner change, ends at the oven
	/// step.
	/// </summary>
	static void ToOven(string scene)
	{
		ToSpoon(scene);
		Run("drag spoon 0 0", "drag spoon 0 0", "drag spoon 0 0", "drag spoon 0 0", "drag spoon 0 0", "drag spoon 0 0", "wait 10.5");
	}

	[Fact]
	public void MakingStartsWithSoundFromPrefsAndTheEggHintAfterTwoSeconds()
	{
		Play("make 1 APPLE", "pref Sound 1", "wait 1.9");
		Assert.Equal(1, AudioListener.volume);
		Assert.True(GoogleMobileAdsDemoScript._instance.bannerView.shown);
		Assert.False(M.egg.enableMe);
		Run("wait 0.1");
		Assert.True(M.egg.enableMe);
		Assert.False(M.oil.enableMe);
		Assert.Equal("tutorialHandEgg", M.handTool.animation.playing);
	}

	[Fact]
	public void IngredientsGoIntoThePanAndAllSixBringTheSpoon()
	{
		// Oil dragged before the egg is refused, and an egg dropped off the pan at 3 -4 returns to
		// its start position.
		Play("make 1 APPLE", "wait 2", "drag oil 0 0", "drag egg 3 -4");
		Assert.True(M.oil.gameObject.activeSelf && M.egg.gameObject.activeSelf);
		Assert.Equal("(-0.6, 3.5, 0)", M.egg.transform.position.ToString());
		Run("drag egg 0 0");
		Assert.False(M.egg.gameObject.activeSelf);
		Assert.True(M.oil.enableMe);
		ToSpoon("make 1 APPLE");
		Assert.False(M.milk.gameObject.activeSelf);
		Assert.Contains("spoon", M.tutorialLabel.text);
		Assert.True(M.spoon.gameObject.activeSelf && M.spoon.enableMe);
	}

	[Fact]
	public void SixStirsMixTheFlavourThenTheBatterFillsTheMouldAndTheOvenStepStarts()
	{
		ToSpoon("make 1 CHERRY");
		// The first drag, at 2 2, misses the pan and does not count as a stir, so only two stirs
		// count. Each stir returns the spoon to 3 -2.
		Run("drag spoon 2 2", "drag spoon 0 0", "drag spoon 0 0");
		Assert.False(M.flavours[0].mixtures[2].activeSelf);
		Assert.True(M.flavours[1].mixtures[2].activeSelf);
		Assert.False(M.flavours[1].mixtures[0].activeSelf);
		Assert.Equal(new Vector3(3, -2, 0), M.spoon.transform.position);
		// Four more stirs make six valid ones in total, which completes the mix.
		Run("drag spoon 0 0", "drag spoon 0 0", "drag spoon 0 0", "drag spoon 0 0");
		Assert.True(M.flavours[5].mixtures[2].activeSelf);
		Assert.StartsWith("Batter", M.tutorialLabel.text);
		Run("wait 3", "wait 2.5");
		Assert.False(M.spoon.gameObject.activeSelf || M.mixingPan.activeSelf);
		Assert.True(M.pouringSprite[2].gameObject.activeSelf);
		Run("wait 4");
		Assert.Equal(1, M.mixtureInMould[2].transform.localScale.x, 2);
		Assert.Equal(0, M.mixtureInPouringPan[2].color.a);
		Assert.Equal(0, Count("banner hidden"));
		Run("wait 1");
		Assert.Equal(1, Count("banner hidden"));
		Assert.Equal("Put your cake in the oven and turn it on", M.tutorialLabel.text);
		Assert.Equal("ovenHand", M.handTool.animation.playing);
		Assert.True(M.mouldForOven.enableMe && M.mouldColllider.enabled && M.oven.activeSelf);
	}

	[Fact]
	public void TheCakeBakesInTheOvenOrBurnsAndIsBakedAgainThenTheDecoratingLevelLoads()
	{
		ToOven("make 1 CHOCOLATE");
		// Dragging the mould before the three-second wait leaves it in place.
		Run("drag mouldForOven 0 2");
		Assert.True(M.mouldForOven.gameObject.activeSelf);
		// The oven is tapped off at 2.9 seconds, before the cake burns.
		Run("wait 3", "drag mouldForOven 0 2", "tap oven", "wait 2.9", "tap oven");
		Assert.True(M.chocolateMouldForOven.activeSelf);
		Assert.False(M.restCakeMouldForOven.activeSelf || M.mouldForOven.gameObject.activeSelf || M.handTool.activeSelf);
		Run("wait 0.2", "tap oven", "wait 4.2");
		Assert.Contains("decorate", M.tutorialLabel.text);
		Assert.False(M.chocolateMouldForOven.activeSelf);
		Assert.Equal(1, Count("LoadLevel 2"));
		// At level 3, leaving the cake in for 6.1 seconds burns it. A second bake then loads level
		// 4.
		ToOven("make 3 APPLE");
		Run("wait 3", "drag mouldForOven 0 2", "tap oven", "wait 6.1");
		Assert.True(M.restCakeMouldForOven.activeSelf);
		Assert.Contains("burnt", M.tutorialLabel.text);
		Run("wait 3.5", "tap oven", "tap oven");
		Assert.Contains("burnt", M.tutorialLabel.text);
		Run("wait 0.5");
		Assert.False(M.oven.activeSelf);
		Run("wait 0.2", "tap oven", "wait 3.1", "tap oven", "wait 4.2");
		Assert.Equal(1, Count("LoadLevel 4"));
	}

	[Fact]
	public void ClosingTheFlavourPanelPlaysItsTweenBack()
	{
		// Half a second into the closing tween, the flavour panel has scaled to 0.5; after the
		// full second it reaches 0.
		Play("make 1 APPLE", "press close RemoveFlavorPanel", "wait 0.5");
		Assert.Equal(0.5f, M.flavorPanel.transform.localScale.x, 2);
		Run("wait 0.5");
		Assert.Equal(0, M.flavorPanel.transform.localScale.x, 3);
	}
}
