using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// VFX sorter.
/// Changes sorting layer for vfx 
/// VFX sprites use the same Mesh Renderer and have a sorting order of 0
/// Will not work for other renderers
/// </summary>
[ExecuteInEditMode]
public class VFXSorter : MonoBehaviour
{
    public int sortingOrder;                                                    
    public string sortingLayer = "Default";                                     // The sorting layer we render to.
    public string[] sortingLayers;                                              // Store list of layers (set from editor)
    readonly List<Renderer> _allRenderers = new List<Renderer>();               // Stores reference to all renderers (see GetAllRenderers() )

    void Awake()
    {
        // Renderers are gathered once here. Particle systems added later keep their own sorting.
        GetAllRenderers();
        SetRenderingLayerProperties();
    }

    /// <summary>
    /// Changes sorting layer names and sorting order for all renderers 
    /// </summary>
    void SetRenderingLayerProperties()
    {
        foreach (Renderer r in _allRenderers)
        {
            r.sortingLayerName = sortingLayer;
            r.sortingOrder = sortingOrder;
        }
    }

    /// <summary>
    /// Gets all renderers for the VFX.
    /// </summary>
    void GetAllRenderers()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        ParticleSystem[] _childPS = GetComponentsInChildren<ParticleSystem>();

        // Add renderer to our list 
        if (ps != null)
        {
            // GetComponentsInChildren also returns the component on this object, so the root
            // renderer is listed again below. Both writes set the same values.
            _allRenderers.Add(gameObject.renderer);
        }

        foreach (ParticleSystem _ps in _childPS)
        {
            _allRenderers.Add(_ps.renderer);
        }
    }

}
