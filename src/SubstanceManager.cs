/*
 * Holds the substance data used by physics blocks: the inspector lists templates with their icons,
 * Initialize turns that list into a template lookup and a static icon lookup, and seeds the custom
 * block palette from the level's random seed. Static tables map each SubstanceType to a suffix
 * string, back again, and to an index. Tuning values for damage, fire and nitro explosions sit
 * here for other code to read. ObjectCopier gives deep copies by serializing an object and reading
 * it back, which CopyParameters uses for resistance tables.
 */
using Sirenix.OdinInspector;
using SVGImporter;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DamageResistanceEntry {
    public DamageType type;
    /// <summary>
    /// The Range attribute limits the value to 0 to 1 in the inspector only.
    /// </summary>
    [Range(0,1)]
    public float value;

    public DamageResistanceEntry(DamageType type,float value) {
        this.type = type;
        this.value = value;
    }
}

[Serializable]
public class SubstanceTypeEntry {
    public SubstanceType type;
    public Substance template;
    public SVGAsset vectorGraphic;
}

public class SubstanceManager : PersistentManager<SubstanceManager> {

    public static Dictionary<SubstanceType,string> substanceSufixMapping = new Dictionary<SubstanceType,string>() {
        { SubstanceType.None,"UI"},
        { SubstanceType.Fire,"F"},
        { SubstanceType.Glass,"G"},
        { SubstanceType.Magnetic,"MAG"},
        { SubstanceType.Metal,"MET"},
        { SubstanceType.Nitro,"N"},
        { SubstanceType.Wood,"W"},
    };

    /// <summary>
    /// The exact inverse of substanceSufixMapping; the two need to change together.
    /// </summary>
    public static Dictionary<string,SubstanceType> suffixToSubstance = new Dictionary<string,SubstanceType>() {
        { "UI" ,SubstanceType.None},
        { "F", SubstanceType.Fire   },
        { "G", SubstanceType.Glass    },
        { "MAG", SubstanceType.Magnetic   },
        { "MET", SubstanceType.Metal  },
        { "N" ,SubstanceType.Nitro  },
        { "W", SubstanceType.Wood   },
    };

    public static Dictionary<SubstanceType,SVGAsset> substanceIconMappings = new Dictionary<SubstanceType,SVGAsset>();

    public GameObject objectShatterParticlePrefab;
    public List<SubstanceTypeEntry> substanceTemplates = new List<SubstanceTypeEntry>();
    // Damage per unit of velocity.
    public float damagePerUnitOfVelocity = 20;
    public float fireDamagePerSecond = 10f;

    public float nitroExplosionRadius = 5;
    public float nitroExplosionStrength = 20f;


    public Material fireMaterial;

    public Material customBlocksMaterialUI;
    public Material customBlocksMaterialSprite;
    
    public SVGColorPalette customBlocksColorPalette;


    Dictionary<SubstanceType,Substance> substanceTemplatesDictionary = new Dictionary<SubstanceType,Substance>();

    public static Dictionary<SubstanceType,int> substanceIndexMappings;

    private void InitializeSubstanceTemplatesDictionary() {
        // Both lookups are cleared first so that running Initialize again does not throw on Add;
        // the same type listed twice in substanceTemplates still throws.
        substanceTemplatesDictionary.Clear();
        substanceIconMappings.Clear();
        for(int i = 0;i < substanceTemplates.Count;i++) {
            substanceTemplatesDictionary.Add(substanceTemplates[i].type,
                substanceTemplates[i].template);

            substanceIconMappings.Add(substanceTemplates[i].type,
                substanceTemplates[i].vectorGraphic);
        }
    }

    public static Substance GetSubstanceTemplate(SubstanceType type) {
        // Throws KeyNotFoundException for a type that has no entry in substanceTemplates.
        return SubstanceManager.self.substanceTemplatesDictionary[type];
    }

    public static Type GetSubstanceComponent(SubstanceType type) {
        return SubstanceManager.self.substanceTemplatesDictionary[type].GetType();
    }

    public override void Initialize() {
        base.Initialize();
        InitializeSubstanceTemplatesDictionary();
        customBlocksColorPalette.InitializeRandomIndexesStack(LevelManager.currentRandomSeed);
    }

    static SubstanceManager() {
        // Indices are shared: Glass and Magnetic both map to 2, and None and Wood both map to 0.
        substanceIndexMappings = new Dictionary<SubstanceType,int>() {
            {SubstanceType.None,0 },
            {SubstanceType.Fire, 1 },
            {SubstanceType.Glass, 2 },
            {SubstanceType.Magnetic, 2 },
            {SubstanceType.Metal, 3 },
            {SubstanceType.Nitro, 4 },
            {SubstanceType.Wood, 0 }
        };
    }

    public static void CopyParameters(Substance from,Substance to) {
        // The resistance table is deep-copied so that edits on the target leave the template
        // untouched; material and massMultiplier are plain assignments.
        to.resistanceTable = ObjectCopier.Clone(from.resistanceTable);
        to.material = from.material;
        to.massMultiplier = from.massMultiplier;
    }
}

public static class ObjectCopier {

   public static T Clone<T>(T source) {
        // The check uses the static type T and runs before the null check, so a null of a type
        // that is not serializable still throws.
        if(!typeof(T).IsSerializable) {
            throw new ArgumentException("The type must be serializable.","source");
        }

        // Don't serialize a null object, simply return the default for that object
        if(ReferenceEquals(source,null)) {
            return default(T);
        }

        System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
        System.IO.Stream stream = new System.IO.MemoryStream();
        using(stream) {
            serializer.WriteObject(stream,source);
            // The stream is rewound to the start so that ReadObject reads what WriteObject has
            // just written.
            stream.Seek(0,System.IO.SeekOrigin.Begin);
            return (T)serializer.ReadObject(stream);
        }
    }
}
