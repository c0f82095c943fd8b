namespace SOLLALIX.Platform_3D
{
    /// <summary>
    /// Directions of a quarter turn, passed to RawCamera.Rotate90.
    /// </summary>
    public static class EnumMove90
    {
        private const string Name = "EnumMove90";

        /// <summary>Clockwise</summary>
        public const int CW = 1;
        /// <summary>Counter-clockwise</summary>
        public const int CCW = -1;
    }
}
