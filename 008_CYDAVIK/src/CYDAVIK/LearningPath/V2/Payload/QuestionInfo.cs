/*
 * A JSON model of one quiz question. It holds the prompt text and sound, three answer choices each
 * with text, image and sound fields, an integer correct answer, a final answer string, a
 * correct-answer sound and a difficulty. Every setter is protected. Outside the type and its
 * subclasses the values are read-only once Json.NET has filled them through the JsonProperty
 * mappings. Each numbered answer, image and sound field maps to the JSON key with the same number.
 */
using Newtonsoft.Json;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class QuestionInfo : IQuestionInfo
    {
        [JsonProperty( "id" )] public int ID { get; protected set; }
        [JsonProperty( "question" )] public string Question { get; protected set; }
        [JsonProperty( "question_sound" )] public string QuestionSound { get; protected set; }
        [JsonProperty( "answer1" )] public string Answer1 { get; protected set; }
        [JsonProperty( "answer2" )] public string Answer2 { get; protected set; }
        [JsonProperty( "answer3" )] public string Answer3 { get; protected set; }
        [JsonProperty( "image1" )] public string Image1 { get; protected set; }
        [JsonProperty( "image2" )] public string Image2 { get; protected set; }
        [JsonProperty( "image3" )] public string Image3 { get; protected set; }
        [JsonProperty( "sound1" )] public string Sound1 { get; protected set; }
        [JsonProperty( "sound2" )] public string Sound2 { get; protected set; }
        [JsonProperty( "sound3" )] public string Sound3 { get; protected set; }
        [JsonProperty( "correct_answer" )] public int CorrectAnswer { get; protected set; }
        [JsonProperty( "final_answer" )] public string FinalAnswer { get; protected set; }
        [JsonProperty( "correct_sound" )] public string CorrectSound { get; protected set; }
        [JsonProperty( "difficulty" )] public int difficulty { get; protected set; }
    }
}
