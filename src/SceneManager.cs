/*
 * Holds the running scene and swaps in a requested one: changeScene only records it, and the next
 * updateLogic with lastTick true destroys the old scene, unloads unused assets and loads the new
 * one. m_sceneChanged then keeps logic and visuals off the new scene until updateVisuals clears
 * it.
 */
using UnityEngine;

public class SceneManager {
	
	public bool m_sceneChanged;
	
	public IScene m_currentScene;
	
	public IScene m_changeToScene;
	
	public SceneManager() {
		
	}
	
	public void changeScene(IScene _scene) {
		m_changeToScene = _scene;		
	}
	 
	public void destroyScene(IScene _scene) {
		if (m_currentScene != null) {
			m_currentScene.destroy ();
			m_currentScene = null;
		}
	}
	
	public IScene getCurrentScene() {
		return m_currentScene;
	}
	
	public void updateLogic() {
		updateLogic(true);
	}
	
	//////////////////////////////////////////////
	#region updates
	//////////////////////////////////////////////
	public void updateLogic(bool lastTick) {
		if (m_currentScene != null && !m_sceneChanged) {
			m_currentScene.updateLogic ();
		}
		
		if (lastTick) {
			if (m_changeToScene != null) {
				if (m_currentScene != null) {
					m_currentScene.destroy();	
					
					Resources.UnloadUnusedAssets();
				}
				
				m_currentScene = m_changeToScene;
				m_currentScene.load();
				
				m_sceneChanged = true;
				
				m_changeToScene = null;
			}
		}
	}
	
	public void updateVisuals() {
		if (m_currentScene != null && !m_sceneChanged) {
			m_currentScene.updateVisuals ();
		}
		
		m_sceneChanged = false;
	}
	
	#endregion
}
