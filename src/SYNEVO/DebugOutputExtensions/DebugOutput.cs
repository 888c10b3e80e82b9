/*
 * Builds multi-line debug strings for Unity objects. Each Describe extension writes one "name:
 * value" line per property. The Camera version nests matrix text with IndentAllLines and lists
 * per-layer cull distances with DescribeArray. DescribeScene filters the scene's transforms by
 * layer mask and hands each match to DescribeObject, which begins with the dotted path from
 * DescribeObjectParents.
 */
using UnityEngine;

/// <summary>
/// Contains extension functions allowing easy conversion of Unity game objects to Debug strings.
/// Use SYNEVO.DebugOutputExtensions; to enable those functions.
/// </summary>

namespace SYNEVO.DebugOutputExtensions
{
    /// <summary>
    /// Extends several Unity enumerator types with convenience functions allowing Debug.Log output
    /// </summary>
    public static class DebugOutput
    {
        /// <summary>
        /// Prefixes every line with a tab and ends each with a newline, so "a\nb" becomes
        /// "\ta\n\tb\n". Input that already ends in a newline gains an extra tab-only line, because
        /// Split keeps the empty piece after the last separator.
        /// </summary>
        public static string IndentAllLines(this string str)
        {
            string[] lines = str.Split('\n');
            string result = string.Empty;
            foreach (string line in lines)
            {
                result += "\t" + line + "\n";
            }
            return result;
        }

        /// <summary>
        /// Describes the render texture object in a string.
        /// Usage:
        /// Debug.Log("Browser Texture Info\n" + browserTexture.Describe());
        /// </summary>
        public static string Describe(this RenderTexture tex)
        {
            // Properties appear in name order, one line each with a trailing newline. Enums print
            // by name and texelSize prints as a Vector2.
            return "anisoLevel: " + tex.anisoLevel + "\n" +
                "antiAliasing: " + tex.antiAliasing + "\n" +
                "depth: " + tex.depth + "\n" +
                "enableRandomWrite: " + tex.enableRandomWrite + "\n" +
                "filterMode: " + tex.filterMode + "\n" +
                "format: " + tex.format + "\n" +
                "generateMips: " + tex.generateMips + "\n" +
                "height: " + tex.height + "\n" +
                "hideFlags: " + tex.hideFlags + "\n" +
                "isCubemap: " + tex.isCubemap + "\n" +
                "isPowerOfTwo: " + tex.isPowerOfTwo + "\n" +
                "isVolume: " + tex.isVolume + "\n" +
                "mipMapBias: " + tex.mipMapBias + "\n" +
                "name: " + tex.name + "\n" +
                "sRGB: " + tex.sRGB + "\n" +
                "texelSize: " + tex.texelSize + "\n" +
                "useMipMap: " + tex.useMipMap + "\n" +
                "volumeDepth: " + tex.volumeDepth + "\n" +
                "width: " + tex.width + "\n" +
                "wrapMode: " + tex.wrapMode + "\n";
        }

        /// <summary>
        /// Describes the texture object in a string.
        /// Usage:
        /// Debug.Log("Texture Info\n" + texture.Describe());
        /// </summary>
        public static string Describe(this Texture2D tex)
        {
            // Uses the same line format as the RenderTexture version but a shorter set, and adds
            // mipmapCount.
            return "anisoLevel: " + tex.anisoLevel + "\n" +
                "filterMode: " + tex.filterMode + "\n" +
                "format: " + tex.format + "\n" +
                "height: " + tex.height + "\n" +
                "hideFlags: " + tex.hideFlags + "\n" +
                "mipMapBias: " + tex.mipMapBias + "\n" +
                "mipmapCount: " + tex.mipmapCount + "\n" +
                "name: " + tex.name + "\n" +
                "texelSize: " + tex.texelSize + "\n" +
                "width: " + tex.width + "\n" +
                "wrapMode: " + tex.wrapMode + "\n";
        }

        /// <summary>
        /// Describes the Camera object in a string.
        /// Usage:
        /// Debug.Log("chosenCam:\n" + chosenCam.Describe());
        /// </summary>
        public static string Describe(this Camera cam)
        {
            // Transform position and rotation come first, then properties in name order. Attached
            // components print only "yes" or "no", depending on whether the property is null. Each
            // matrix goes under its label, with every row tab-indented.
            return "position: " + cam.transform.position + "\n" +
                "rotation: " + cam.transform.rotation + "\n" +
                "actualRenderingPath: " + cam.actualRenderingPath + "\n" +
                "animation: " + (cam.animation == null ? "no" : "yes") + "\n" +
                "aspect: " + cam.aspect + "\n" +
                "audio: " + (cam.audio == null ? "no" : "yes") + "\n" +
                "backgroundColor: " + cam.backgroundColor + "\n" +
                "cameraToWorldMatrix: \n" + cam.cameraToWorldMatrix.ToString().IndentAllLines() + "\n" +
                "clearFlags: " + cam.clearFlags + "\n" +
                "clearStencilAfterLightingPass: " + cam.clearStencilAfterLightingPass + "\n" +
                "cullingMask: " + cam.cullingMask + "\n" +
                "depth: " + cam.depth + "\n" +
                "depthTextureMode: " + cam.depthTextureMode + "\n" +
                "enabled: " + cam.enabled + "\n" +
                "eventMask: " + cam.eventMask + "\n" +
                "farClipPlane: " + cam.farClipPlane + "\n" +
                "fieldOfView: " + cam.fieldOfView + "\n" +
                "guiText: " + (cam.guiText == null ? "no" : "yes") + "\n" +
                "guiTexture: " + (cam.guiTexture == null ? "no" : "yes") + "\n" +
                "hdr: " + cam.hdr + "\n" +
                "hideFlags: " + cam.hideFlags.ToString() + "\n" +
                "isOrthographic: " + cam.isOrthoGraphic + "\n" +
                "layerCullDistances: " + DescribeArray<float>(cam.layerCullDistances) + "\n" +
                "layerCullSpherical: " + cam.layerCullSpherical + "\n" +
                "name: " + cam.name + "\n" +
                "nearClipPlane: " + cam.nearClipPlane + "\n" +
                "orthographic: " + cam.orthographic + "\n" +
                "orthographicSize: " + cam.orthographicSize + "\n" +
                "particleEmitter: " + (cam.particleEmitter == null ? "no" : "yes") + "\n" +
                "particleSystem: " + (cam.particleSystem == null ? "no" : "yes") + "\n" +
                "pixelHeight: " + cam.pixelHeight + "\n" +
                "pixelWidth: " + cam.pixelWidth + "\n" +
                "projectionMatrix: \n" + cam.projectionMatrix.ToString().IndentAllLines() + "\n" +
                "renderingPath: " + cam.renderingPath + "\n" +
                "stereoEnabled: " + cam.stereoEnabled + "\n" +
                "tag: " + cam.tag + "\n" +
                "transparencySortMode: " + cam.transparencySortMode + "\n" +
                "useOcclusionCulling: " + cam.useOcclusionCulling + "\n" +
                "worldToCameraMatrix: \n" + cam.worldToCameraMatrix.ToString().IndentAllLines() + "\n";
        }

        /// <summary>
        /// Describe an array of objects (ToString will be called on each element)
        /// </summary>
        public static string DescribeArray<T>(T[] array)
        {
            // Quotes are added only when the runtime type is exactly string[], giving ["a", "b"]
            // for strings but [1, 2] for floats. A null array throws here.
            string quote = (array.GetType() == typeof(string[]) ? "\"" : string.Empty);
            string content = string.Empty;
            // Every element except the last gets a trailing ", ", so no separator follows the
            // final item.
            for (int i = 0; i < array.Length - 1; ++i)
            {
                content += quote + (array[i] == null ? "null" : array[i].ToString()) + quote + ", ";
            }
            // An empty array skips this and yields "[]". A null last element goes through plain
            // concatenation and adds an empty string.
            if (array.Length > 0)
            {
                content += quote + array[array.Length - 1] + quote;
            }
            return "[" + content + "]";
        }


        /// <summary>
        /// Describe all objects having layerMask
        /// </summary>
        public static string DescribeScene(int layerMask)
        {
            // Each match is prefixed with a newline, and no match gives an empty string.
            string report = string.Empty;
            foreach (Transform tr in Object.FindObjectsOfType<Transform>())
            {
                // A layer matches when its bit is set: layer 5 gives 1 << 5 = 32, so mask 32
                // selects only layer 5 and mask -1 selects every layer.
                if ((layerMask & (1 << tr.gameObject.layer)) != 0)
                {
                    report += "\n" + DescribeObject(tr);
                }
            }
            return report;
        }
        public static string DescribeObject(Transform obj)
        {
            // The component list includes the Transform itself, since GetComponents<Component>
            // returns it as well.
            string report = DescribeObjectParents(obj);
            report += "\n\tLayer: " + obj.gameObject.layer;
            foreach (Component comp in obj.GetComponents<Component>())
            {
                report += "\n\t" + comp.GetType().ToString();
            }
            return report;
        }
        public static string DescribeObjectParents(Transform obj)
        {
            // Recurses to the root and appends names on the way back, so Root, then Car, then
            // Wheel gives "Root.Car.Wheel".
            if (obj.transform.parent != null)
            {
                return DescribeObjectParents(obj.transform.parent) + "." + obj.name;
            }
            else
            {
                return obj.name;
            }
        }
    }
}
