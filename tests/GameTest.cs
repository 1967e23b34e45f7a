using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test is a run of the example from its start, with its saved values in a folder of its own.
public abstract class GameTest : IDisposable
{
	protected StringWriter output = new StringWriter ();
	DirectoryInfo prefs = Directory.CreateTempSubdirectory ("prefs");

	protected GameTest ()
	{
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", Path.Combine (prefs.FullName, ".playerprefs"));
		foreach (string setting in new[] { "FB_ACCOUNT", "FB_FRIENDS", "ADS_RESULT" })
			Environment.SetEnvironmentVariable (setting, null);
		Console.SetOut (output);
		Restart ();
	}

	// A new run of the example: every static of the engine, the stand-ins and the scripts as at a
	// program's start, then the title scene.
	protected void Restart ()
	{
		foreach (Type type in new[] { typeof (Engine), typeof (GameParams), typeof (Program) }.SelectMany (t => t.Assembly.GetTypes ()))
		{
			if (type.IsGenericTypeDefinition || type.Name.StartsWith ("<"))
				continue;
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly)
					field.SetValue (null, field.FieldType.IsValueType ? Activator.CreateInstance (field.FieldType) : null);
			if (type.TypeInitializer != null)
			{
				// Reflection runs a type initializer only once; a call from IL runs it again.
				DynamicMethod rerun = new DynamicMethod ("rerun", null, Type.EmptyTypes, type.Module, true);
				rerun.GetILGenerator ().Emit (OpCodes.Call, type.TypeInitializer);
				rerun.GetILGenerator ().Emit (OpCodes.Ret);
				rerun.Invoke (null, null);
			}
		}
		Program.Start ();
	}

	protected static void Do (params string[] commands)
	{
		foreach (string command in commands)
			Program.Command (command);
	}

	protected static GameObject Obj (string name) => Engine.objects.Find (o => o.name == name);
	protected static bool Shows (string name) => Obj (name) != null && Obj (name).activeInHierarchy;
	protected static string Text (string name) => Obj (name).GetComponent<TextMesh> ().text;
	protected static AudioSource[] Sounds (string name) => Obj (name).GetComponents<AudioSource> ();
	protected static GameObject[] Cars () => Engine.objects.Where (o => o.GetComponent<EnemyController1> () != null).ToArray ();

	protected static GameController Race ()
	{
		Do ("click startBt", "wait 0.8");
		return Obj ("GameController").GetComponent<GameController> ();
	}

	protected static void GameOver ()
	{
		GameParams.seconds = 1;
		Do ("wait 1.2");
	}

	public void Dispose ()
	{
		prefs.Delete (true);
	}
}
