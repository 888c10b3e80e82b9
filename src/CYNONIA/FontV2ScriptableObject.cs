/*
 * Holds a FontV2 built from a text asset. It is built when the asset is enabled and has no font
 * yet, or from the context-menu item, by parsing the definition file's bytes into a fresh FontV2
 * that replaces any existing one.
 */
using UnityEngine;

namespace CYNONIA {
    public class FontV2ScriptableObject : ScriptableObject {

        public TextAsset _definitionFile;

        [SerializeField] public FontV2 m_Font;

        public FontV2 Font
        { get { return m_Font; } }

        void OnEnable() {
            if (m_Font == null) {
                ImportDefinitionFile();
            }
        }

        [ContextMenu("Import definition file")]
        void ImportDefinitionFile() {
            if (_definitionFile != null) {

                m_Font = new FontV2();
                m_Font.Import(new System.IO.MemoryStream(_definitionFile.bytes));
            }
        }
    }
}
