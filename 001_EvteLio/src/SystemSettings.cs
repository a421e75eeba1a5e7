using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.SaveGameSystem;

/// <summary>
/// The player's options. They live in the Options element of the user save: SaveGameSystem asks
/// OptionsGetter for the element on every save, and the values are read back from GetOptions when
/// the settings are first used. A save without stored options gives the defaults below.
/// </summary>
public class SystemSettings
{
    private static SystemSettings instance;

    public static SystemSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SystemSettings();
            }
            return instance;
        }
    }

    private int qualitySetting = QualitySettings.GetQualityLevel();
    private int vsyncSetting = QualitySettings.vSyncCount;

    private SystemSettings()
    {
        SaveGameSystem.Instance.OptionsGetter = GetOptionsElement;
        Load();
    }

    public float SfxVolume { get; set; } = 1f;
    public float MusicVolume { get; set; } = 1f;
    public float AmbientVolume { get; set; } = 1f;
    public float VoiceoverVolume { get; set; } = 1f;
    public float Gamma { get; set; } = 1f;
    public float TerminatorTurnTime { get; set; } = 180f;

    /// <summary>
    /// Index into GetAnimationSpeed's factors: normal, fast, very fast.
    /// </summary>
    public int AnimationSpeedIndex { get; set; }
    public int ActionCameraViewProfile { get; set; }
    public int DefaultDifficultyIndex { get; set; } = (int)GameDifficulty.Normal;

    /// <summary>
    /// Setting the value applies it to the engine at once.
    /// </summary>
    public int VSyncSetting
    {
        get { return vsyncSetting; }
        set
        {
            vsyncSetting = value;
            QualitySettings.vSyncCount = value;
        }
    }

    public int QualitySetting
    {
        get { return qualitySetting; }
        set
        {
            qualitySetting = value;
            QualitySettings.SetQualityLevel(value);
        }
    }

    public bool POVCamera { get; set; } = true;
    public bool ObjectivesList { get; set; } = true;
    public bool EndTurnConfirmation { get; set; } = true;
    public bool ShowVFX { get; set; } = true;
    public bool UseDynamicLights { get; set; } = true;
    public bool SpaceWolvesFirstTry { get; set; } = true;
    public bool BattleLog { get; set; } = true;
    public bool FirstGame { get; set; } = true;
    public bool UseTerminatorTurnTime { get; set; } = true;
    public bool ScreenEdgeScroll { get; set; } = true;

    public bool Fullscreen
    {
        get { return Screen.fullScreen; }
    }

    public UnitChapter Chapter { get; set; } = UnitChapter.BloodAngels;

    /// <summary>
    /// Empty until the player has picked a language; the main menu then asks for one first.
    /// </summary>
    public string PreferredLanguage { get; set; } = string.Empty;
    public string GenestealerSkinId { get; set; } = "spacehulk";

    private static readonly float[] animationSpeeds = { 1f, 1.5f, 2f };

    public float GetAnimationSpeed()
    {
        return animationSpeeds[Mathf.Clamp(AnimationSpeedIndex, 0, animationSpeeds.Length - 1)];
    }

    /// <summary>
    /// Reads a setting by its property name, as the option switches name them.
    /// </summary>
    public object GetProperty(string propName)
    {
        return GetType().GetProperty(propName).GetValue(this, null);
    }

    public void SetProperty(string propName, bool value)
    {
        GetType().GetProperty(propName).SetValue(this, value, null);
    }

    /// <summary>
    /// Every writable setting becomes an attribute of the Options element; the player's banner
    /// choices are kept with the progress in the slot (ProgressSaveController).
    /// </summary>
    private XmlElement GetOptionsElement(XmlDocument doc)
    {
        XmlElement options = doc.CreateElement("Options");
        foreach (PropertyInfo property in GetType().GetProperties())
        {
            if (property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                options.SetAttribute(property.Name, Convert.ToString(property.GetValue(this, null), CultureInfo.InvariantCulture));
            }
        }
        return options;
    }

    /// <summary>
    /// Attributes missing from the stored element (a new save holds only a placeholder) keep
    /// their defaults, as do all settings when no save has been read yet.
    /// </summary>
    private void Load()
    {
        if (SaveGameSystem.Instance.TemporalSlots == null)
        {
            return;
        }

        XmlElement options = SaveGameSystem.Instance.GetOptions();
        if (options == null)
        {
            return;
        }

        foreach (PropertyInfo property in GetType().GetProperties())
        {
            if (property.CanWrite && property.GetIndexParameters().Length == 0 && options.HasAttribute(property.Name))
            {
                string text = options.GetAttribute(property.Name);
                object value = property.PropertyType.IsEnum
                    ? Enum.Parse(property.PropertyType, text)
                    : Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture);
                property.SetValue(this, value, null);
            }
        }
    }
}
