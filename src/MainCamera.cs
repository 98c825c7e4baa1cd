/*
 * Draws a debug overlay after the camera renders. For the first four entries of
 * BattleScene.m_players, it draws a half-transparent white line from the player to a point ten
 * units ahead along their facing.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {
	public static Color color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
	public static Material lineMaterial;
	
	public static void CreateLineMaterial() {
		if (!lineMaterial) {
			// Unity has a built-in shader that is useful for drawing simple colored things
			lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass { " +
				"    Blend SrcAlpha OneMinusSrcAlpha " +
				"    ZWrite Off Cull Off Fog { Mode Off } " +
				"    BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }" +
				"} } }" );
			// The material is created once, kept in a static field, and hidden from the scene and
			// from saving.
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	
	// Will be called after camera renders everything
	public void OnPostRender() {
		CreateLineMaterial();
		// Apply the line material
		lineMaterial.SetPass(0);
		
		GL.Begin(GL.LINES);
		for (int i = 0; i < 4; i++) {
			Vector3 playerPosition = BattleScene.m_players[i].getPosition();
			Vector3 playerRotation = BattleScene.m_players[i].getRotation();
			
			// Facing comes from the rotation about y: at 90 degrees, sin is 1 and cos is 0, so the
			// line points along +x.
			float hori = Mathf.Sin(playerRotation.y*Mathf.Deg2Rad);
			float vert = Mathf.Cos(playerRotation.y*Mathf.Deg2Rad);
			
			Vector3 playerDirection = new Vector3(hori,0,vert);
			playerDirection = playerDirection.normalized*10;
			
			playerDirection += playerPosition;
			
			GL.Color(color);
			// Both ends are drawn at height 0.02, so the line sits just above the ground whatever
			// the player's height.
			GL.Vertex3(playerPosition.x, 0.02f, playerPosition.z);
			GL.Vertex3(playerDirection.x, 0.02f, playerDirection.z);
		}
	
		GL.End();
	}
}
