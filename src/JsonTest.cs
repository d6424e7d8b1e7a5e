/*
 * Test component. On Start it reads the JSON stored under the PlayerPrefs key "ttt", deserializes
 * it into MyObj3 with Json.NET, and logs both the raw text and the result. Save writes a default
 * MyObj3, serialized, under the same key.
 */
using UnityEngine;
using Newtonsoft.Json;
//Json.NET

public class JsonTest : MonoBehaviour
{

    public class MyObj1
    {
        public string val1 { get; set; }

        public MyObj1()
        {
            this.val1 = "val1";
        }
        public override string ToString()
        {
            return string.Format("[MyObj1: val1={0}]", this.val1);
        }
    }

    public class MyObj2
    {
        public string val2 { get; set; }

        public MyObj2()
        {
            this.val2 = "val2";
        }

        public override string ToString()
        {
            return string.Format("[MyObj2: val2={0}]", this.val2);
        }
    }

    public class MyObj3
    {
        public string val3 { get; set; }
        public MyObj2 obj2 { get; set; }
        public MyObj1 obj1 { get; set; }

        /// <summary>
        /// The constructor fills val3 and creates fresh MyObj1 and MyObj2 instances, so a default
        /// MyObj3 serializes with all three string values.
        /// </summary>
        public MyObj3()
        {
            this.val3 = "val3";
            this.obj1 = new MyObj1();
            this.obj2 = new MyObj2();
        }

        public override string ToString()
        {
            return string.Format("[MyObj3: val3={0}, obj1={1}, obj2={2}]", this.val3, this.obj1, this.obj2);
        }
    }

    void Start()
    {
        
        Read();

    }


    void Save()
    {

        MyObj3 olObj = new MyObj3();
        // JsonConvert serializes the public get/set properties, so the JSON holds val3 plus nested
        // obj1 and obj2 objects.
        string oldJson = JsonConvert.SerializeObject(olObj);

        Debug.Log("Old= " + olObj + " -> oldJson = " + oldJson);

        PlayerPrefs.SetString("ttt", oldJson);
    }

    void Read()
    {
        string json = PlayerPrefs.GetString("ttt");
        Debug.Log("read= " + json);

        // Json.NET runs the default constructor first, so properties missing from the stored JSON
        // keep their constructor values.
        MyObj3 readVal = JsonConvert.DeserializeObject<MyObj3>(json);
        Debug.Log("Read val = " + readVal);
    }

}
