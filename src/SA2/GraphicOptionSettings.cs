using UnityEngine;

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

        int resolution;

        // Resolution levels 0, 1 and 2 and frame rates 30, 45 and 60 match the setting buttons. The
        // engine takes each choice as it is set: a resolution level renders at a half, three
        // quarters or all of the display's own size, and half textures skip their largest mip.
        public int screenResolution
        {
            get { return resolution; }
            set
            {
                resolution = value;
                Screen.SetResolution(Display.main.systemWidth * (value + 2) / 4, Display.main.systemHeight * (value + 2) / 4, true);
            }
        }

        public bool halfTexture
        {
            get { return QualitySettings.masterTextureLimit == 1; }
            set { QualitySettings.masterTextureLimit = value ? 1 : 0; }
        }

        public int frameRate
        {
            get { return Application.targetFrameRate; }
            set { Application.targetFrameRate = value; }
        }

        /// <summary>
        /// The saved options, and the defaults where the save holds none.
        /// </summary>
        public void Init()
        {
            int value;
            bool half;
            SetGraphicsLevel(SaveDataMgr.LoadApplicationData(GameCore.keyGraphicsLevel, out value) ? (GraphicsLevel)value : GraphicsLevel.Mid);
            screenResolution = SaveDataMgr.LoadApplicationData(GameCore.keyResolutionLevel, out value) ? value : 1;
            halfTexture = SaveDataMgr.LoadApplicationData(GameCore.keyTextureLevel, out half) && half;
            frameRate = SaveDataMgr.LoadApplicationData(GameCore.keyFrameRate, out value) ? value : 30;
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
