/*
 * Serializable record linking a default shader name to original and fade shaders.
 */
using UnityEngine;

[System.Serializable]
public class ShaderPair
{
	public string DefaultShader;
	public Shader OriginalShader;
	public Shader FadeShader;
}
