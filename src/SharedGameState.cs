/*
 * Holds process-wide settings and selection state shared across scenes: the active tool, freemium
 * state, current character, model and haircut, colours and frame-rate settings. It is a plain
 * class reached through the lazily created static Instance. First access also applies the default
 * frame rate and quality settings. Tool and freemium changes are broadcast through events.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharedGameState {
    private static SharedGameState instance;
    
    public ActiveTool _activeTool = ActiveTool.kComb;

	public float fpsMultiplier;
	
	public delegate void ChangedToolEventHandler(ActiveTool tool);
	public event ChangedToolEventHandler ChangedActiveTool;
	
	public string levelToLoad;
    
    public int numberOfPointsPerHair = 18;
    public int numberOfCutoffs = 5;

    //Graphics
    public Color activeColor;
    public Color activeTipColor;
    public Color activeCenterColor1;
    public Color activeCenterColor2;
    public Color activeCanColor;
	public Color outdoorColor;

    // Default to the anton version
    public string currentHaircut = "anton1";
	public string currentModel = "Anton";
    public string currentCharacterName = "Anton";

    public string currentBackgroundName;
	
	public bool didShowStartScreen = false;

	public int testModel;

	private bool forceLowPolyHaircuts = false;
	
	public delegate void ChangeFreemiumStateEventHandler(FreemiumState state);
	public event ChangeFreemiumStateEventHandler FreemiumStateChange;
	private FreemiumState freemiumState;
	
	public SharedGameState() {
        // Later constructions leave Instance unchanged, so only the first object becomes the
        // shared one.
        if (instance != null) {
            return;    // not that pretty...
        }
        instance = this;
    }
	
	public FreemiumState FreemiumState
	{
		get { return freemiumState; }
		set { 
			// Setting the same value again raises no event.
			if (freemiumState == value) {
				return;
			}
			freemiumState = value; 
			if(FreemiumStateChange != null) {
				FreemiumStateChange(value);
			}
		}
	}

    public static SharedGameState Instance {
        get {
            if(instance == null) {
                new SharedGameState();
                instance.setDefaultValues();
            }
            return instance;
        }
    }
	
	public ActiveTool activeTool {
		get{
			return _activeTool;
		}
		set {
			ActiveTool oldValue = _activeTool;
            _activeTool = value;
            
            if(ChangedActiveTool != null) {
                // Handlers receive the tool that was active before the change; read activeTool for
                // the new one.
                ChangedActiveTool(oldValue);
            }
		}
	}
	
	private void setDefaultValues() {

		fpsMultiplier = 1.0f;
        // With the multiplier at 1, the target is 60 frames per second.
        Application.targetFrameRate = (int)(60 * fpsMultiplier);
		setQualitySettings();
	}
    
    public void setQualitySettings()
    {
        QualitySettings.antiAliasing = 0;
        
        // If using the low poly version only allow
        // one hair cut per section
        if(shouldUseLowPolyCharacters()) {
            numberOfCutoffs = 1;
        }
    }

	public void setCharacterName(string characterName) {
		MelreDor.Facade.TrackEvent("Character Selected", new Dictionary<string,object>{{"name",characterName}}, true);
		currentCharacterName = characterName;
		// The display name keeps the plain name while the model gets a suffix; for example,
		// "Anton" loads as "Anton_low" in low-poly mode.
		if(shouldUseLowPolyCharacters()) {
			characterName += "_low";
		}
		currentModel = characterName;
	}
	
	public bool shouldUseLowPolyCharacters() {
        return false;
	}
	

    public void forceHighFPS(bool forced) {
        // Passing false reapplies all defaults, which also resets fpsMultiplier to 1 and the
        // quality settings.
        if (forced) Application.targetFrameRate = 60;
        else setDefaultValues();
    }
}
