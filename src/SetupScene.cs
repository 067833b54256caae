/*
 * Builds the play scene at start. It loads the current character prefab under the camera holder
 * and wraps it in a CharacterHolder with its hair set up. Unless IgnoreHaircut is set, the saved
 * haircut is then loaded. Finally it creates the TouchHandler wired to that holder and to the
 * tools table.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SetupScene : MonoBehaviour {
    public bool IgnoreHaircut;
    private GameObject character;
	public GameObject cameraHolder;
	// Use this for initialization
	void Start () {
		SharedGameState.Instance.forceHighFPS(false);
        // The path comes from the shared state; for example, currentModel "Anton" loads Resources
        // "Characters/Anton".
        character = (GameObject)Instantiate(Resources.Load("Characters/"+SharedGameState.Instance.currentModel, typeof(GameObject)));
		character.transform.parent = cameraHolder.transform;
		
		CharacterHolder characterHolder = gameObject.AddComponent<CharacterHolder>();
		characterHolder.character = character;
        characterHolder.SetupHair();
        
        if (!IgnoreHaircut)
        {
            SaveHair.LoadHaircutIntoCharacterHolder(characterHolder, SharedGameState.Instance.currentHaircut);   
        }
        
	    GameObject touchHandlerGO = new GameObject();
	    // PhotoBoothPhoto finds this object by the name TouchHandler, so the name must stay.
	    touchHandlerGO.name = "TouchHandler";
	    GameObject toolsTable = GameObject.Find("ToolsTable");
	    ToolsTable toolsTableScript = toolsTable.GetComponent("ToolsTable") as ToolsTable;
	    TouchHandler touchHandler = touchHandlerGO.AddComponent<TouchHandler>();
	    touchHandler.characterHolder = characterHolder;
	    touchHandler.toolsTable = toolsTableScript;

        GameObject debug = GameObject.Find("Debug");
        if(debug != null && debug.activeSelf) debug.AddComponent<SaveHair>();
	}

}
