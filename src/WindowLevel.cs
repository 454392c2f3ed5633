/*
 * Holds one window width and level pair as floats; the constructor takes width first, then level,
 * and the properties read or replace each value without range checks.
 */
namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for WindowLevel.
    /// </summary>
    public class WindowLevel
    {

        private float _width;
        private float _level;

        public float Width
        {
            get 
            {
                return _width;
            }

            set 
            {
                _width = value;
            }
        }

        public float Level
        {
            get 
            {
                return _level;
            }

            set 
            {
                _level = value;
            }
        }

        public WindowLevel(float w, float l)
        {

            _width = w;
            _level = l;

        }
    }
}
