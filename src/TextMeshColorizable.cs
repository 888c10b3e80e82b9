/*
 * Gives a text mesh its own copy of its material, so its colour can change without affecting other
 * objects that share the original, and remembers the starting colour for later restoring.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(TextMesh))]
public class TextMeshColorizable : MonoBehaviour {
		public string colorName = "_Color";
		public Color colorTextMesh = Color.black;
		
		public bool update = false;
		
		Color m_ColorTextMeshInitial;
		TextMesh m_TextMesh;
		Material m_CustomMaterial;
		
		void Start() {
			Init();
		}
		
		void Update() {
			// When update is set, colorTextMesh is pushed every frame, so edits to that field take
			// effect live.
			if (!update) return;
			SetColor(colorTextMesh);
		}
		
		public void Init() {
			m_TextMesh = GetComponent<TextMesh>();
			// The initial colour is read before the material is swapped, so it comes from the
			// shared original.
			m_ColorTextMeshInitial = m_TextMesh.renderer.sharedMaterial.GetColor(colorName);
			m_CustomMaterial = new Material(m_TextMesh.renderer.sharedMaterial);
			m_TextMesh.renderer.sharedMaterial = m_CustomMaterial;
			SetColor(colorTextMesh);
		}
		
		/// <summary>
		/// Needs Init to have run first (Start calls it); until then m_CustomMaterial is
		/// unassigned.
		/// </summary>
		public void SetColor(Color clr) {
			m_CustomMaterial.SetColor(colorName, clr);
		}
		
		public void RestoreInitialColor() {
			SetColor(m_ColorTextMeshInitial);	
		}
		
}
