/*
 * Opens the Windows share UI for a list of file paths through ShareHelper.Share. Main shares one
 * fixed path with a fixed title and description, then waits for a key press before exiting.
 * TriggerShareContent does the same using the files, title and description members of a dynamic
 * input, and returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;


namespace WindowsShareData
{
    class Program
    {
        static void Main(string[] args)
        {
            List<string> testFiles = new List<string>();

            testFiles.Add(@"I:\qsirch-ext---wwww\qsirch-ext---wwww\qsirch-ex---wwww22222\qsirch-ex---wwww22222\qsirch-ex---wwww22222\qsirch-ex---wwww22222\qsirch-ex---wwww22222\qsirch-ex---wwww22222\qsirch-ex---wwww22222\qsirch-ex---wwww22222\qsirch-ex---wwww22222\demo-user\file_example_MP4_1280_10MG.mp4");
            
            ShareHelper.Share(testFiles, "Qsirch PC share", "Description testing");

            Console.ReadKey();
        }

        public async Task<object> TriggerShareContent(dynamic input)
        {
            // input.files must be an object array at runtime, or the cast throws; each element is
            // then turned into a path with ToString.
            object[] filesObject = (object[])input.files;
            List<string> fullPathOfFiles = new List<string>();

            string title = (string)input.title;
            string description = (string)input.description;

            foreach(var file in filesObject)
            {
                fullPathOfFiles.Add(file.ToString());
            }
            
            ShareHelper.Share(fullPathOfFiles, title, description);

            return "";
        }
    }
}
