namespace SA2
{
    /// <summary>
    /// The graphics options behind GameCore's static properties. The level decides which effects
    /// are used: the main light at Low and up; shadow, player light and distortion from Mid; particle
    /// lights, Beautify, bloom and motion blur at High only.
    /// </summary>
    public class GraphicOptionSettings
    {
        public int graphicsLevel;

        public bool useParticleLight;
        public bool usePlayerLight;
        public bool useMainLight;
        public bool useShadow;
        public bool useBeautify;
        public bool useBloom;
        public bool useMotionBlur;
        public bool useDistortion;

        // Resolution levels 0, 1 and 2 and frame rates 30, 45 and 60 match the setting buttons.
        public int screenResolution;
        public bool halfTexture;
        public int frameRate;

        /// <summary>
        /// Defaults until the saved options are loaded over them.
        /// </summary>
        public void Init()
        {
            SetGraphicsLevel(GraphicsLevel.Mid);
            screenResolution = 1;
            halfTexture = false;
            frameRate = 30;
        }

        public void SetGraphicsLevel(GraphicsLevel level)
        {
            graphicsLevel = (int)level;

            useMainLight = level >= GraphicsLevel.Low;

            useShadow = level >= GraphicsLevel.Mid;
            usePlayerLight = level >= GraphicsLevel.Mid;
            useDistortion = level >= GraphicsLevel.Mid;

            useParticleLight = level >= GraphicsLevel.High;
            useBeautify = level >= GraphicsLevel.High;
            useBloom = level >= GraphicsLevel.High;
            useMotionBlur = level >= GraphicsLevel.High;
        }
    }
}
