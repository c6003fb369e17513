// Stand-in for Ideafixxxer's CsvParser. (Declared; the localization work fills it.)
using System;

namespace Ideafixxxer.CsvParser
{
    public class CsvParser
    {
        public static string[][] Parse(string input) => throw new NotImplementedException();
    }
}
