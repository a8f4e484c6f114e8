// The start: builds the game's scenes with the engine stand-in, loads the splash and runs frames,
// giving the input a player gives, and prints each scene load, the level's procedures as they run,
// the checkpoint saves and what the GUI draws.
// Usage: dotnet run --project example [frames] [--keep]   (--keep: keep the saved progress)
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	static readonly string[] Procedures = { "Procedure_OpenGate", "Procedure_Checkpoint", "Procedure_Exit" };

	public static int Main(string[] args)
	{
		int frames = 1400;
		bool keep = false;
		foreach (string a in args)
		{
			int n;
			if (a == "--keep") keep = true;
			else if (int.TryParse(a, out n)) frames = n;
		}

		string data = Path.Combine(AppContext.BaseDirectory, "data");
		if (!keep && Directory.Exists(data)) Directory.Delete(data, true);
		Directory.CreateDirectory(data);
		EngineHost.DataPath = data;
		EngineHost.ScreenSize(1280, 720);
		Scenes.RegisterAll();

		int sceneFrame = 0, menuVisits = 0, rewindAt = -1;
		List<string> pending = new List<string>();
		EngineHost.LevelLoaded += i =>
		{
			sceneFrame = 0;
			if (i == 2) menuVisits++;
			Console.WriteLine(Stamp() + "scene " + i + " \"" + EngineHost.SceneNames[i] + "\" loaded" + (LevelSerializer.IsDeserializing ? " from the checkpoint" : ""));
		};

		string savePath = Path.Combine(data, "lastCheckpoint.sav");
		DateTime lastSave = File.Exists(savePath) ? File.GetLastWriteTimeUtc(savePath) : DateTime.MinValue;
		string lastGui = "";
		EngineHost.LoadLevelNow(0);
		for (int f = 0; f < frames && !EngineHost.QuitRequested; f++)
		{
			int level = Application.loadedLevel;
			int r = rewindAt < 0 ? -1 : f - rewindAt;
			// First visit of the main menu: OK (Return) once it has shown for half a second.
			EngineHost.SetKey(KeyCode.Return, (level == 2 && menuVisits == 1 && sceneFrame == 25) || r == 24);
			if (level == 2 && menuVisits == 1 && sceneFrame == 25) Console.WriteLine(Stamp() + "input: OK on the main menu");
			// In a level: the direction toward the exit, right and back to the middle (y 0) where the
			// followers jostled the hero off it.
			HeroController hero = HeroController.playerHero;
			EngineHost.SetAxis("myHorizontal", level >= Scenes.FirstLevel ? 1f : 0f);
			EngineHost.SetAxis("myVertical", level >= Scenes.FirstLevel && hero != null ? Mathf.Clamp(-0.5f * hero.transform.position.y, -1f, 1f) : 0f);
			// Once, after the first checkpoint: BACK opens the pause menu, UP x3 picks Rewind, OK.
			EngineHost.SetKey(KeyCode.Escape, r == 0);
			EngineHost.SetKey(KeyCode.UpArrow, r == 8 || r == 12 || r == 16);
			if (r == 0) Console.WriteLine(Stamp() + "input: BACK (pause menu), UP x3 (Rewind), OK");

			EngineHost.Step();
			sceneFrame++;

			if (Application.loadedLevel >= Scenes.FirstLevel)
			{
				// The procedures present once the level has started; each one removes itself when run.
				if (sceneFrame == 2)
				{
					pending = new List<string>(Array.FindAll(Procedures, p => GameObject.Find(p) != null));
					Console.WriteLine(Stamp() + "level started" + HeroAt() + ", waiting: " + string.Join(", ", pending) + "; input: right, toward the exit");
				}
				for (int i = pending.Count - 1; i >= 0; i--)
				{
					if (GameObject.Find(pending[i]) != null) continue;
					Console.WriteLine(Stamp() + pending[i] + " ran" + HeroAt());
					pending.RemoveAt(i);
				}
				if (sceneFrame % 50 == 0) Console.WriteLine(Stamp() + "playing" + HeroAt() + ", followers near it " + FollowersNear());
			}
			if (File.Exists(savePath) && File.GetLastWriteTimeUtc(savePath) != lastSave)
			{
				lastSave = File.GetLastWriteTimeUtc(savePath);
				Console.WriteLine(Stamp() + "checkpoint saved (" + Path.GetFileName(savePath) + ")" + HeroAt());
				if (rewindAt < 0) rewindAt = f + 25;
			}
			string gui = Gui();
			if (gui != lastGui) Console.WriteLine(Stamp() + "GUI: " + gui);
			lastGui = gui;
		}
		Console.WriteLine(Stamp() + "stopped after " + Time.frameCount + " frames" + (EngineHost.QuitRequested ? " (quit asked)" : "") + ", script errors: " + EngineHost.Errors.Count);
		return 0;
	}

	static string Stamp()
	{
		return "[" + Time.realtimeSinceStartup.ToString("0.00").PadLeft(6) + " s] ";
	}

	static string HeroAt()
	{
		HeroController hero = HeroController.playerHero;
		return hero == null ? "" : ", hero at x " + hero.transform.position.x.ToString("0.0");
	}

	// Followers within the player hero's influence (the ones that follow it).
	static int FollowersNear()
	{
		HeroController hero = HeroController.playerHero;
		int n = 0;
		if (hero != null)
			foreach (Transform f in GlobalUpdater.activeFollowers)
				if (f != null && (f.position - hero.transform.position).magnitude <= hero.influenceRadius) n++;
		return n;
	}

	// What the GUI drew last frame: the pictures (blank ones by size), buttons and labels.
	static string Gui()
	{
		List<string> items = new List<string>();
		foreach (var d in EngineHost.GuiDraws) items.Add(Name(d.Texture));
		foreach (var b in EngineHost.GuiButtons) items.Add("button " + (b.Image != null ? Name(b.Image) : b.Text));
		foreach (var l in EngineHost.GuiLabels) items.Add("label \"" + l.Text + "\"");
		return items.Count == 0 ? "nothing" : string.Join(", ", items);
	}

	static string Name(Texture t)
	{
		return t == null ? "?" : string.IsNullOrEmpty(t.name) ? t.width + "x" + t.height : t.name;
	}
}
