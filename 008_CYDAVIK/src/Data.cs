/*
 * JsonAnimal and JsonFact are plain classes whose public field names match the JSON keys so it can
 * be deserialized into them. Animal holds the same data under m_-prefixed fields, built through
 * its constructor and holding Fact objects in place of JsonFact.
 */
using UnityEngine;

// json objects mapping json structure 
public class JsonAnimal
{
    public string id;
    public string name;
    public string setting;
    public string videoCameraButtonRO;
    public string soundsButtonRO;
    public string bookButtonRO;
    public string artActivitiesButtonRO;
    public string puzzlesButtonRO;
    /// <summary>
    /// Entries are plain strings; their meaning is not interpreted in this code.
    /// </summary>
    public string[] animals;
    public JsonFact[] facts;
}

public class JsonFact
{
    public string text;
    public string voiceOver;
}

// private json mapper
public class Animal
{
    public string m_id;
    public string m_name;
    public string m_setting;
    public string m_videoCameraButtonRO;
    public string m_soundsButtonRO;
    public string m_bookButtonRO;
    public string m_artActivitiesButtonRO;
    public string m_puzzlesButtonRO;
    public string[] m_animals;
    /// <summary>
    /// FactPlayer reads these in order and wraps around at both ends.
    /// </summary>
    public Fact[] m_facts;

    public Animal(
        string id,
        string name,
        string setting,
        string videoCameraButtonRO,
        string soundsButtonRO,
        string bookButtonRO,
        string artActivitiesButtonRO,
        string puzzlesButtonRO,
        string[] animals,
        Fact[] facts
        )
    {
        // Each argument is assigned as given; the two arrays are kept as references, so changes to
        // the caller's arrays show through here.
        m_id = id;
        m_name = name;
        m_setting = setting;
        m_videoCameraButtonRO = videoCameraButtonRO;
        m_soundsButtonRO = soundsButtonRO;
        m_bookButtonRO = bookButtonRO;
        m_artActivitiesButtonRO = artActivitiesButtonRO;
        m_puzzlesButtonRO = puzzlesButtonRO;
        m_animals = animals;
        m_facts = facts;
    }
}
