using System;
using System.IO;
using System.Text;
using TriggerAction.CommonHelpers;

namespace Example
{
    /// <summary>
    /// CSV・INI・暗号化の使い方を示す例
    /// </summary>
    public class Person
    {
        [CSVColumn("Name")]
        public string Name { get; set; }
        [CSVColumn("City")]
        public string City { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            string dir = Path.Combine(Path.GetTempPath(), "commonhelpers-example");
            Directory.CreateDirectory(dir);

            // Write two objects to a CSV file and read them back.
            string csv = Path.Combine(dir, "people.csv");
            var people = new[] {
                new Person { Name = "Sato", City = "Tokyo" },
                new Person { Name = "Suzuki, Ichiro", City = "Osaka" },
            };
            CSVSerializer.Serialize(csv, Encoding.UTF8, people, new[] { "Name", "City" });
            foreach (Person p in CSVSerializer.Deserialize(csv, Encoding.UTF8, new[] { "," }, true, typeof(Person)))
            {
                Console.WriteLine("CSV: {0} / {1}", p.Name, p.City);
            }

            // Write an INI value, save the file and read it back.
            string ini = Path.Combine(dir, "settings.ini");
            var writer = new InifileManager(ini);
            writer.WritePrivateProfileString("Window", "Width", "800");
            writer.OutputFile();
            Console.WriteLine("INI: Window.Width = {0}", new InifileManager(ini).GetPrivateProfileInt("Window", "Width"));

            // Encrypt a string and decrypt it with the returned version.
            var encrypted = StringCrypter.Encrypt("hello");
            Console.WriteLine("Decrypted: {0}", StringCrypter.Decrypt(encrypted.Item1, encrypted.Item2));

            Directory.Delete(dir, true);
        }
    }
}
