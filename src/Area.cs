/*
 * Groups a bounding rectangle (minimum ox, oy; maximum dx, dy) with a point px, py used as a start
 * or waypoint.
 */
namespace GeneradorCircuitos
{
    public struct Area
    {
        public double ox, oy, dx, dy, px, py;
        public Area(double ox, double oy, double dx, double dy, double px, double py) {
            this.ox = ox;
            this.oy = oy;
            this.dx = dx;
            this.dy = dy;
            this.px = px;
            this.py = py;
        }
    }
}
