/*
 * Runs an in-game pause menu drawn with Unity's immediate-mode GUI. LateUpdate handles Escape: it
 * pauses by saving and zeroing the time scale, and it moves between pages. OnGUI draws the page
 * that currentPage selects, but only while the time scale is zero. The options page holds a
 * toolbar for volume, quality and key bindings. Bindings start from a default table and are loaded
 * from a key=value file in persistent data the first time the bindings tab is drawn on each visit.
 * Save writes them back, and other scripts read them through getKeyBinding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PauseMenu : MonoBehaviour {
  /// <summary>
  /// None means the game is running; any other value is a menu page shown while paused.
  /// </summary>
  enum Page {
    None,
    Main,
    KeyBindings,
    Options,
    Credits
  }

  private Page currentPage;
  /// <summary>
  /// Set after KeyBindingsControl loads the file; the options Back button clears it so the next
  /// visit reloads.
  /// </summary>
  private bool didReadConfig;
  /// <summary>
  /// True from clicking a binding button until a key is accepted; SaveKeyBindings writes nothing
  /// while it is set.
  /// </summary>
  private bool isSettingKey;
  private float savedTimeScale;
  /// <summary>
  /// Selected tab index, matching the order of toolbarStrings: 0 audio, 1 video, 2 key bindings.
  /// </summary>
  private int toolbarInt;

  KeyCode[] keyCodes;
  private string credits;
  /// <summary>
  /// Name of the action waiting for a key, or null when none is.
  /// </summary>
  private string currentBindingSelector;
  private string[] toolbarStrings;
  Dictionary<string, string> defaults;
  Dictionary<string, string> KeyBindings;
  
  public PauseMenu() {
    
    credits = "Created by: " +
              "Alex Doe, Sam Roe, and Lee Poe.";
    toolbarStrings = new string[] {
      "Audio", "Video", "Key Bindings"
    };
    // Maps action names to KeyCode names as KeyCode.ToString prints them; LoadKeyBindings only
    // accepts names found in this table.
    defaults = new Dictionary<string, string>();
    defaults.Add("KillThrottle", "X");
    defaults.Add("Landing", "H");
    defaults.Add("MaxThrottle", "Z");
    defaults.Add("PitchDown", "DownArrow");
    defaults.Add("PitchUp", "UpArrow");
    defaults.Add("ResetZoom", "F");
    defaults.Add("RollLeft", "LeftArrow");
    defaults.Add("RollRight", "RightArrow");
    defaults.Add("ThrottleDown", "S");
    defaults.Add("ThrottleUp", "W");
    defaults.Add("ToggleCamera", "C");
    defaults.Add("WalkBackward", "DownArrow");
    defaults.Add("WalkForward", "UpArrow");
    defaults.Add("WalkLeft", "LeftArrow");
    defaults.Add("WalkRight", "RightArrow");
    defaults.Add("YawLeft", "A");
    defaults.Add("YawRight", "D");
    
  }

  void Start() {
    KeyBindings = defaults;
    // FetchKey scans this array in enum order, so with several keys held the earliest KeyCode
    // wins.
    keyCodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
  }

  /// <summary>
  /// Returns a KeyCode name; an unknown action name throws KeyNotFoundException.
  /// </summary>
  public string getKeyBinding(string kb) {
    return KeyBindings[kb];
  }

  void LateUpdate() {
    // Escape pauses from None and resumes from Main; from Options or Credits it returns to Main,
    // and unlike the Back button it leaves didReadConfig set.
    if (Input.GetKeyDown("escape")) {
      switch (currentPage) {
      case Page.None:
        PauseGame();
        break;
      case Page.Main:
        UnPauseGame();
        break;
      default:
        currentPage = Page.Main;
        break;
      }
    }
  }

  void OnGUI() {
    if (IsGamePaused()) {
      GUI.color = Color.white;
      switch (currentPage) {
      case Page.Main:
        ShowPauseMenu();
        break;
      case Page.Options:
        ShowToolbar();
        break;
      case Page.Credits:
        ShowCredits();
        break;
      }
    }
  }

  void ShowToolbar() {
    // An empty full-screen box serves as backdrop; the area opened by BeginPage must be closed by
    // EndArea below.
    GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
    BeginPage(400, 600);
    toolbarInt = GUILayout.Toolbar(toolbarInt, toolbarStrings);
    switch (toolbarInt) {
    case 0:
      VolumeControl();
      break;
    case 1:
      QualityControl();
      break;
    case 2:
      KeyBindingsControl();
      break;
    }
    if (GUILayout.Button("Back")) {
      didReadConfig = false;
      currentPage = Page.Main;
    }
    GUILayout.EndArea();
  }

  void ShowCredits() {
    GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
    BeginPage(400, 200);
    GUILayout.Label(credits);
    if (GUILayout.Button("Back")) {
      currentPage = Page.Main;
    }
    GUILayout.EndArea();
  }

  void QualityControl() {
    GUILayout.BeginHorizontal();
    if (GUILayout.Button("Decrease")) {
      QualitySettings.DecreaseLevel();
    }
    // Maps the quality level index to a label; any level above 4, e.g. 5, shows Fantastic.
    switch (QualitySettings.GetQualityLevel()) {
    case 0:
      GUILayout.Label("Fastest", GUILayout.Width(133));
      break;
    case 1:
      GUILayout.Label("Fast", GUILayout.Width(133));
      break;
    case 2:
      GUILayout.Label("Simple", GUILayout.Width(133));
      break;
    case 3:
      GUILayout.Label("Good", GUILayout.Width(133));
      break;
    case 4:
      GUILayout.Label("Beautiful", GUILayout.Width(133));
      break;
    default:
      GUILayout.Label("Fantastic", GUILayout.Width(133));
      break;
    }
    if (GUILayout.Button("Increase")) {
      QualitySettings.IncreaseLevel();
    }
    GUILayout.EndHorizontal();
  }

  void VolumeControl() {
    GUILayout.Label("Master");
    // The slider's 0 to 1 result is written straight back to the global listener volume every GUI
    // pass.
    AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 0.0f, 1.0f);
  }

   /// <summary>
   /// Keeps the source's comparer and sizes the new table to its count; for string values Clone
   /// returns the same immutable string, so changing the copy never changes the source.
   /// </summary>
   public static Dictionary<TKey, TValue> CopyDic<TKey, TValue>(Dictionary<TKey,TValue> original) where TValue : ICloneable
   {
       Dictionary<TKey, TValue> ret = new Dictionary<TKey, TValue>(original.Count,
                                                                   original.Comparer);
       foreach(KeyValuePair<TKey, TValue> entry in original)
       {
           ret.Add(entry.Key, (TValue) entry.Value.Clone());
       }
       return ret;
   }

  /// <summary>
  /// Returns the first held key, or KeyCode.None when nothing is held.
  /// </summary>
  KeyCode FetchKey() {
    foreach (KeyCode kcode in keyCodes) {
      if (Input.GetKey(kcode)) {
        return kcode;
      }
    }
    return KeyCode.None;
  }

  void KeyBindingsControl() {
    string key = FetchKey().ToString();
    GUILayout.Label("Click a control to set the key binding.");
    // Loads only once per visit, so edits made since the load survive later GUI passes.
    if (!didReadConfig) {
      KeyBindings = LoadKeyBindings();
      didReadConfig = true;
    }
    foreach (KeyValuePair<string, string> kb in KeyBindings) {
      GUILayout.BeginHorizontal();
      GUILayout.Label(kb.Key);
      if (GUILayout.Button(GetButtonMsg(kb.Key),
                           GUILayout.Width(133))) {
        isSettingKey = true;
        currentBindingSelector = kb.Key;
        Debug.Log(kb.Value + " was clicked");
      }
      GUILayout.EndHorizontal();
    }
    GUILayout.BeginHorizontal();
    if (GUILayout.Button("Reset to Defaults")) {
      KeyBindings = CopyDic(defaults);
    }
    if (GUILayout.Button("Save Key Bindings")) {
      SaveKeyBindings();
    }
    GUILayout.EndHorizontal();
    // If key not set to None and currentBindingSelector is not null
    if (FetchKey() != KeyCode.None && currentBindingSelector != null) {
      foreach(KeyValuePair<string, string> kb in KeyBindings) {
        if (kb.Value == key) { // Key bindings used twice
          return;
        }
      } // Bind key
      KeyBindings[currentBindingSelector] = key;
      currentBindingSelector = null;
      isSettingKey = false;
    }
  }

  /// <summary>
  /// The selected action shows a prompt instead of its current key.
  /// </summary>
  string GetButtonMsg(string BindingSelector) {
    if (currentBindingSelector == BindingSelector) {
      return "Press a key to use for " + BindingSelector;
    }
    return KeyBindings[BindingSelector];
  }

  void SaveKeyBindings() {
    if (!isSettingKey) {
      // CreateText overwrites the file with one name=value line per binding.
      StreamWriter file = File.CreateText(Application.persistentDataPath + "/.config");
      foreach (KeyValuePair<string, string> kb in KeyBindings) {
        file.WriteLine(kb.Key + "=" + kb.Value);
      }
      file.Close();
    }
  }

  /// <summary>
  /// Starts from a copy of the defaults, so names missing from the file keep their default. Lines
  /// without '=' or starting with it are skipped, unknown names are ignored, and the value is
  /// everything after the first '='; "YawLeft=Q" binds YawLeft to Q.
  /// </summary>
  Dictionary<string, string> LoadKeyBindings() {
    if (File.Exists(Application.persistentDataPath + "/.config")) {
      var config = CopyDic(defaults);
      foreach (string line in File.ReadAllLines(Application.persistentDataPath + "/.config")) {
        int separator = line.IndexOf('=');
        if (separator > 0) {
          string name = line.Substring(0, separator);
          if (defaults.ContainsKey(name)) {
            config[name] = line.Substring(separator + 1);
          }
        }
      }
      return config;
    } return CopyDic(defaults);
  }

  /// <summary>
  /// Centres the area with integer division; width 400 on a 1920 screen gives x = 760.
  /// </summary>
  void BeginPage(int width, int height) {
    GUILayout.BeginArea(new Rect((Screen.width - width)/2,
                                 (Screen.height - height)/2,
                                 width,
                                 height));
  }

  void ShowPauseMenu() {
    GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
    BeginPage(400, 200);
    if (GUILayout.Button("PLAY")) {
      UnPauseGame();
    }
    if (GUILayout.Button("OPTIONS")) {
      currentPage = Page.Options;
    }
    if (GUILayout.Button("CREDITS")) {
      currentPage = Page.Credits;
    }
    if (GUILayout.Button("EXIT")) {
      Application.Quit();
    }
    GUILayout.EndArea();
  }

  void PauseGame() {
    // The time scale is saved before zeroing so UnPauseGame can restore it.
    savedTimeScale = Time.timeScale;
    Time.timeScale = 0;
    currentPage = Page.Main;
  }

  void UnPauseGame() {
    Time.timeScale = savedTimeScale;
    currentPage = Page.None;
    // Clears the audio pause that OnApplicationPause may have set.
    AudioListener.pause = false;
  }

  bool IsGamePaused() {
    // Paused state comes from the time scale, not from currentPage.
    return Time.timeScale == 0;
  }

  void OnApplicationPause(bool pause) {
    // Audio is muted only when the app loses focus while already paused; resuming unmutes it.
    if (IsGamePaused()) {
      AudioListener.pause = true;
    }
  }
}
