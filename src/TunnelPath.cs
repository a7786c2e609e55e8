using devDept.Eyeshot.Entities;

namespace TunnelDesigner
{
    /// <summary>
    /// The tunnel's path, holding its alignment curve.
    /// </summary>
    public class TunnelPath
    {
        public TunnelPath(ICurve path) { Path = path; }
        public ICurve Path { get; private set; }
    }
}
