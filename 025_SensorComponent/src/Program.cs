namespace SensorComponent
{
    using System;

    static class Program
    {
        [MTAThread]
        static void Main()
        {
            Controller ctrl = new Controller();

            if (ctrl.Supported)
            {
                ctrl.Start(null);
            }

            ctrl.Dispose();
            ctrl = null;
        }
    }
}
