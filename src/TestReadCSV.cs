using Common.Utilities;
using UnityEngine;

public class TestReadCSV : MonoBehaviour
{
    public TextAsset csv;
    // Start is called before the first frame update
    void Start()
    {
        // Prints the parsed CSV grid to the console to check the parser.
        CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(csv.text));
    }

    
}
