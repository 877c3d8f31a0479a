/*
 * Serves the default and neon shading materials through a lazily created singleton: first access
 * loads a prefab from Resources and instantiates it, and the copy's Awake registers it as the
 * shared instance.
 */
using UnityEngine;

public class ShadingMaterialReferencer : MonoBehaviour {
    public const string REFERENCER_LOCATION = "CommonResources/GUI/Referencers/{0}";
    public const string REFERENCER_FILENAME = "ShadingMaterialReferencer";
    public static ShadingMaterialReferencer prefab;

    private static ShadingMaterialReferencer instance;

    public static ShadingMaterialReferencer Instance {
        get {
            if (instance == null) {
                ShadingMaterialReferencer prefab = Resources.Load<ShadingMaterialReferencer>(string.Format(REFERENCER_LOCATION, REFERENCER_FILENAME));
                // Instantiate runs Awake on the new copy, which sets instance before the getter
                // returns it.
                Object.Instantiate(prefab);
            }

            return instance;
        }
    }

    [SerializeField] private Material defaultMaterial;
    [SerializeField] private Material neonMaterial;

    private void Awake() {
        // Any later copy destroys its own GameObject, so the first registered instance stays the
        // one served.
        if (instance != null) {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }

    public static Material DefaultMaterial => Instance.defaultMaterial;
    public static Material NeonMaterial => Instance.neonMaterial;
}
