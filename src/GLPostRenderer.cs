/*
 * Runs GL drawing for a set of elements after the camera that carries this component renders.
 * OnEnable can optionally build a shared line material and collect every GLPostRenderBaseElement
 * in the scene, replacing the list. OnPostRender either draws all usable elements each frame or
 * cycles through them one per frame, using m_ObjIndex as a cursor that persists between frames.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class GLPostRenderer : MonoBehaviour
{
    public Material _mat;

    public List<GLPostRenderBaseElement> _glElements = new List<GLPostRenderBaseElement>();

    public bool _getComponentsOnEnable;

    public bool _createStaticGLMaterial;

    public bool _oneElementPerFrame;

    /// <summary>
    /// Round-robin cursor for _oneElementPerFrame, advanced once per frame.
    /// </summary>
    private int m_ObjIndex;


    void OnEnable()
    {
        // The material setup is also skipped when this is false, so _mat must then be assigned in
        // the inspector.
        if (_getComponentsOnEnable == false)
            return;

        if (_createStaticGLMaterial == true)
        {
            GLDraw.CreateMaterial();
            _mat = GLDraw.lineMaterial;
        }

        GLPostRenderBaseElement[] elements = FindObjectsOfType(typeof(GLPostRenderBaseElement)) as GLPostRenderBaseElement[];
        _glElements.Clear();
        _glElements = elements.ToList();
    }


    void OnPostRender()
    {
        // Without a material nothing is drawn.
        if (_mat == null) return;

        if (_oneElementPerFrame)
        {
            if (_glElements.Count == 0)
                return;

            // Wraps the cursor, also covering a list that shrank. With 3 elements the index goes
            // 0, 1, 2, then 3 resets to 0.
            if (_glElements.Count <= m_ObjIndex)
                m_ObjIndex = 0;

            bool shouldSkip = _glElements[m_ObjIndex] == null || _glElements[m_ObjIndex].gameObject.activeSelf == false || _glElements[m_ObjIndex].enabled == false;
            // A skipped element still uses up its frame, so nothing is drawn that frame.
            if (shouldSkip)
            {
                m_ObjIndex++; 
                return;
            }

            // Push/Pop keeps each element's matrix changes from leaking into later drawing.
            GL.PushMatrix();
            _mat.SetPass(0);
            _glElements[m_ObjIndex].OnGLPostRender();
            GL.PopMatrix();

            m_ObjIndex++;
        }
        else
        {
            foreach (GLPostRenderBaseElement effect in _glElements)
            {
                if (effect == null) continue;
                if (effect.gameObject.activeSelf == false) continue;
                if (effect.enabled == false) continue;

                GL.PushMatrix();
                _mat.SetPass(0);

                effect.OnGLPostRender();

                GL.PopMatrix();
            }
        }
    }
}
