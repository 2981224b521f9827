using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ride's surroundings: shows the environment picked in the menu and holds the generators
/// (DecorGenerator, PoliceGenerator) among its children.
/// </summary>
public class LevelTheme : MonoBehaviour
{
    private static LevelTheme s_instance;

    /// <summary>
    /// One object per Environments value, in the enum's order.
    /// </summary>
    public List<GameObject> EnvironmentObjs = new List<GameObject>();

    public static LevelTheme Instance
    {
        get { return s_instance; }
    }

    void Awake()
    {
        s_instance = this;

        for (int i = 0; i < EnvironmentObjs.Count; i++)
        {
            EnvironmentObjs[i].SetActive(i == (int)SceneTransitor.selectedEnvironment);
        }
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public void PasueGenerators()
    {
        EnableGenerators(false);
    }

    public void ResumrGenerators()
    {
        EnableGenerators(true);
    }

    private void EnableGenerators(bool enable)
    {
        foreach (DecorGenerator generator in GetComponentsInChildren<DecorGenerator>(true))
        {
            generator.enabled = enable;
        }

        foreach (PoliceGenerator generator in GetComponentsInChildren<PoliceGenerator>(true))
        {
            generator.enabled = enable;
        }
    }
}
