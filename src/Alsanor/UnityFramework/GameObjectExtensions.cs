using UnityEngine;

namespace Alsanor.UnityFramework
{
    public static class GameObjectExtensions
    {
        private const string DefaultSpriteShaderName = "Sprites/Default";
        private const string SpriteShaderName = "Alsanor/Sprites";

        private static Material s_spriteMaterial;

        /// <summary>
        /// Gives every sprite renderer under the object (inactive ones too) that draws with Unity's
        /// default sprite shader, or with no material, the framework's sprite material instead; all
        /// of them share that one material.
        /// </summary>
        public static void ReplaceDefaultSpriteShader(this GameObject gameObject)
        {
            foreach (var spriteRenderer in gameObject.GetComponentsInChildren<SpriteRenderer>(true))
            {
                var material = spriteRenderer.sharedMaterial;
                if (material == null || material.shader == null || material.shader.name == DefaultSpriteShaderName)
                {
                    spriteRenderer.sharedMaterial = SpriteMaterial;
                }
            }
        }

        private static Material SpriteMaterial
        {
            get
            {
                if (s_spriteMaterial == null)
                {
                    s_spriteMaterial = new Material(Shader.Find(SpriteShaderName)) { name = SpriteShaderName };
                }

                return s_spriteMaterial;
            }
        }
    }
}
