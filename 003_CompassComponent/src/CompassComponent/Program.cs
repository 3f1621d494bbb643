namespace CompassComponent
{
    using System;

    static class Program
    {
        [MTAThread]
        static void Main()
        {
            CompassController ctrl = new CompassController();

            if (ctrl.Supported)
            {
                ctrl.Start(null);
            }

            ctrl.Dispose();
            ctrl = null;
        }
    }
}
