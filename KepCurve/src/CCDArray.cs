using System.Collections.Generic;

namespace KepCurve
{
    /// <summary>
    /// The 25 module positions of the focal plane, numbered 1 to 25 row by row on its 5 by 5
    /// layout. The four corners are not for science. Each module has its four outputs, numbered 1
    /// to 4, placed from positionOfFirstSensor on; the modules are turned a quarter at a time
    /// around the centre (a pinwheel), so the first output's position follows the quarter.
    /// </summary>
    public class CCDArray
    {
        private List<CCDmodule> modules = new List<CCDmodule>();

        public CCDArray()
        {
            for (int number = 1; number <= 25; number++)
            {
                int row = (number - 1) / 5;
                int column = (number - 1) % 5;
                int quarter;
                if (row < 2 && column < 3) quarter = 0;
                else if (row < 3 && column > 2) quarter = 1;
                else if (row > 2 && column > 1) quarter = 2;
                else if (row > 1 && column < 2) quarter = 3;
                else quarter = 0;

                CCDsensor[] sensors = new CCDsensor[4];
                for (int output = 1; output <= 4; output++)
                {
                    int position = (quarter + output - 1) % 4;
                    // Reading directions as in CCD.cs: the lower outputs read rows upward, the
                    // left ones read columns rightward.
                    sensors[output - 1] = new CCDsensor(output, position < 2 ? "+" : "-", (position == 0 || position == 3) ? "+" : "-");
                }
                bool forScience = !(number == 1 || number == 5 || number == 21 || number == 25);
                modules.Add(new CCDmodule(forScience, number, quarter, sensors));
            }
        }

        public List<CCDmodule> Modules
        {
            get { return modules; }
        }
    }
}
