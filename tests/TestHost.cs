using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh through the example's host, on a prefs file of its own.</summary>
public static class TestHost
{
    /// <summary>A fresh engine, as a new process on a new device: the game's static fields at their initial values,
    /// a new prefs file and an empty cloud file beside it (or the files given).</summary>
    public static void Fresh(string prefsFile = null, string cloudFile = null)
    {
        // Open generics have no static fields to reset, and names starting with "<" are
        // compiler-generated.
        var types = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<")).ToList();
        // Closed generic bases such as a generic singleton are not listed by GetTypes, so their
        // statics would otherwise keep values from the last test.
        types.AddRange(types.SelectMany(t => Bases(t)).Where(t => t.IsGenericType && !t.ContainsGenericParameters).Distinct().ToList());
        foreach (Type t in types)
        {
            // DeclaredOnly resets each field once, on its own type. Constants cannot be set.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Fields are cleared first so the rerun initialiser starts from defaults.
            if (t.TypeInitializer != null) Rerun(t.TypeInitializer);
        }
        Host.Setup(prefsFile ?? Path.GetTempFileName(), cloudFile);
    }

    // Runs a static constructor again (ConstructorInfo.Invoke does not once the type is initialised).
    static void Rerun(ConstructorInfo cctor)
    {
        // Skipping visibility lets the call reach a private static constructor.
        var m = new DynamicMethod("cctor", null, Type.EmptyTypes, typeof(GameManager).Module, true);
        ILGenerator il = m.GetILGenerator();
        il.Emit(OpCodes.Call, cctor);
        il.Emit(OpCodes.Ret);
        ((Action)m.CreateDelegate(typeof(Action)))();
    }

    static System.Collections.Generic.IEnumerable<Type> Bases(Type t) { for (t = t.BaseType; t != null; t = t.BaseType) yield return t; }

    /// <summary>Boots scene 0 and steps until the main menu is loaded and initialised.</summary>
    public static void BootToMainMenu(string prefsFile = null, string cloudFile = null)
    {
        Fresh(prefsFile, cloudFile);
        Host.Boot();
        Assert.True(Host.StepUntil(() => Host.ActiveScene == "MainMenu" && MapsManager.findSelf != null, 60));
        UnityEngine.EngineHost.Run(1);
    }

    /// <summary>A player's tap on the active button of that name (under the given object, if one is given).</summary>
    public static void Tap(string name, UnityEngine.Component under = null)
    {
        // First throws when no active button has that name.
        Button button = (under != null ? under.GetComponentsInChildren<Button>() : UnityEngine.Object.FindObjectsOfType<Button>()).First(b => b.name == name && b.IsActive());
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }
}
