/*
 * Toggles the Renderer's enabled state each time 1/Hz seconds pass. Hz 25 gives 0.04 s per toggle,
 * and an Hz of 0 is treated as 1.
 */
using UnityEngine;

public class RendererFlicker : MonoBehaviour
{
    public int Hz = 25;
    private float _timer = 0.0f;
    private Renderer _renderer;

    private float Intervall
    {
        get
        {
            var hz = Hz == 0 ? 1 : Hz;
            return 1.0f / hz;
        }
    }

    void Start()
    {
        _renderer = GetComponent<Renderer>();
    }

    void Update()
    {
        _timer += Time.deltaTime;
        if (Intervall < _timer)
        {
            _renderer.enabled = !_renderer.enabled;
            _timer = 0;
        }
    }
}
