/*
 * Turns a JSON response into a flat dictionary of strings. The root is expected to hold error,
 * message and data. An error yields only an error entry. A data object or a one-element data array
 * yields one entry per key, and a longer array is kept whole as JSON text under data.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class JsonTransfer: MonoBehaviour
{
    public static Dictionary<string, string> ParseJson(string contents)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        JsonData root = JsonMapper.ToObject(contents);

        // When the text of the error field is "true", only the message is returned, under the key
        // error, and data is ignored.
        if(root["error"].ToString() == "true")
        {
            result.Add("error", root["message"].ToString());
            return result;
        }

        // key: data // value: *JsonObject*
        if(root.Count == 3 && root["data"].IsObject)
        {
            List<string> keys = new List<string>(root["data"].Keys);
            for(int i = 0; i < keys.Count; i++)
            {
                // data 안에 있는 키로 JsonObject의 해당 키에 접근
                if(root["data"][keys[i]] == null)
                {
                    result.Add(keys[i], string.Empty);
                    continue;
                }
                JsonData jd = root["data"][keys[i]];
                if(jd.IsObject || jd.IsArray)
                {
                    result.Add(keys[i], jd.ToJson());
                }
                else
                {
                    result.Add(keys[i], jd.ToString());
                }
            }
        }
        // key: data // value: *JsonArray*
        else if(root.Count == 3 && root["data"].IsArray)
        {
            // A single-element array is unpacked as if its element were the data object itself.
            if(root["data"].Count == 1)
            {
                // 배열에 속한 원소가 한 개라면
                // 곧바로 데이터를 담아서 리턴
                JsonData jd = root["data"][0];
                List<string> keys = new List<string>(jd.Keys);
                for(int i = 0; i < keys.Count; i++)
                {
                    // Unlike the object branch, nested values here are converted with ToString
                    // rather than ToJson, and a null value becomes an empty string.
                    result.Add(keys[i], jd[keys[i]] == null ? string.Empty : jd[keys[i]].ToString());
                }
            }
            else if(root["data"].Count > 0)
            {
                result.Add("data", root["data"].ToJson());
            }
            else
            {
                result.Add("data", string.Empty);
            }
        }

        return result;
    }
}
