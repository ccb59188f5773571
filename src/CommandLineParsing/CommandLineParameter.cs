/*
 * Describes one accepted command-line switch: its exact name and whether the parser takes the
 * token after it as its value.
 */
namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParameter
    {
        private readonly string m_Name;
        private readonly bool m_HasValue;

        public string Name { get { return m_Name; } }
        public bool HasValue { get { return m_HasValue; } }

        public CommandLineParameter(string name, bool hasValue)
        {
            m_Name = name;
            m_HasValue = hasValue;
        }
    }
}
