// Stand-in for Unity's Standard Assets image effects: camera components with the fields the game sets; nothing is drawn.
using UnityEngine;

public class GlobalFog : MonoBehaviour
{
	public Color globalFogColor = Color.gray;
	public float startDistance = 200f;
	public float globalDensity = 1f;
}

public class Bloom : MonoBehaviour { }

public class Blur : MonoBehaviour { }

public class SSAOEffect : MonoBehaviour { }

public class ScreenOverlay : MonoBehaviour
{
	public float intensity = 1f;
}

public class ColorCorrectionCurves : MonoBehaviour
{
	public float saturation = 1f;
}

public class AntialiasingAsPostEffect : MonoBehaviour { }
