/*
 * Display models for question cards, built as a tree of TemporarySerializableObject. The base
 * model holds text, image, sound and behaviour flags. The parameterized constructors always set
 * isLegacy to true, while the parameterless ones leave it false. QuestionResponseBuilder checks
 * this flag to choose between the legacy and the current JSON format. The three subclasses add
 * nested questions, a one-word answer, or a list of answer options; the two container types copy
 * their list into the inherited children only when AddChildIntoContainer is called.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Forms;

namespace CYDAVIK.AE.V1
{
    public class QuestionDisplayModel : TemporarySerializableObject
    {
        public QuestionDisplayModel()
        {
            
        }

        /// <summary>
        /// Defaults leave the card without text and image and clear all three flags; isLegacy is
        /// still set to true.
        /// </summary>
        public QuestionDisplayModel(    int id,        //id
                                        int protoId,   //id of proto card
                                        string sound,  //audio id
                                        string text = null,
                                        Texture2D image = null, 
                                        bool isNoRsponseHided = false, 
                                        bool isMultiChioseAllowed = false, 
                                        bool isInstruction = false)
        {
            this.id = id;
            this.protoId = protoId;
            this.sound = sound;
            this.text = text;
            this.image = image;
            this.isNoRsponseHided = isNoRsponseHided;
            this.isMultiChoiceAllowed = isMultiChioseAllowed;
            this.isInstruction = isInstruction;
            this.isLegacy = true;
        }

        public string text { get; set; }

        public string secondaryText { get; set; }

        [AlternativeFormObjectName("imageAlternativeName")]
        public Texture2D image { get; set; }

        public string sound { get; set; }

        public bool isNoRsponseHided { get; set; }

        public bool isMultiChoiceAllowed { get; set; }

        public bool isInstruction { get; set; }

        public bool isMissingImages { get; set; }

        /// <summary>
        /// A plain field, not a property, and set to true only by the parameterized constructor;
        /// models made with the parameterless constructor start false.
        /// </summary>
        public bool isLegacy;

        public int answerType { get; set; }

        /// <summary>
        /// A plain field that no constructor sets, so it stays null until assigned.
        /// </summary>
        public string templateName;

        public CustomQuestionLogic custonQuestionLogic { get; set; }

        public int numberOfNextCardWichBeSkippedWhenNoResponse { get; set; }

        public int intValueForSliderExample { get; set; }
    }

    /// <summary>
    /// A question card whose options are whole sub-questions rather than answers.
    /// </summary>
    public class QuestionDisplayModelMultiQuestionDisplayContainer : QuestionDisplayModel
    {
        public QuestionDisplayModelMultiQuestionDisplayContainer()
        {
            
        }

        public QuestionDisplayModelMultiQuestionDisplayContainer(       int id,        //id
                                                                        int protoId,   //id of proto card
                                                                        string sound,  //audio id
                                                                        string text,
                                                                        Texture2D image,
                                                                        List<QuestionDisplayModel> optionsContainer,
                                                                        bool isNoRsponseHided = false,
                                                                        bool isMultiChioseAllowed = false,
                                                                        bool isInstruction = false) 
        :base(id, protoId, sound, text, image, isNoRsponseHided, isMultiChioseAllowed, isInstruction)
        {
            this.optionsContainer = optionsContainer;
        }

        public List<QuestionDisplayModel> optionsContainer { get; set; }

        /// <summary>
        /// Appends every option to children on each call, so calling it twice duplicates them;
        /// optionsContainer must be non-null, or the foreach throws.
        /// </summary>
        public void AddChildIntoContainer()
        {
            foreach (QuestionDisplayModel displayer in optionsContainer)
            {
                children.Add(displayer);
            }
        }   
    }

    /// <summary>
    /// A question answered by typing one word, holding the expected word and the user's entry.
    /// </summary>
    public class QuestionDisplayModelOneWordAnswer : QuestionDisplayModel
    {
        public QuestionDisplayModelOneWordAnswer()
        {

        }

        /// <summary>
        /// correctWord is stored in the correctWord property.
        /// </summary>
        public QuestionDisplayModelOneWordAnswer(int id,        //id
                                                    int protoId,   //id of proto card
                                                    string sound,  //audio id
                                                    string text,
                                                    Texture2D image,
                                                    string correctWord)
            : base(id, protoId, sound, text, image)
        {
            this.correctWord = correctWord;
        }

        public string  correctWord { get; set; }

        public string userWord { get; set; }

        /// <summary>
        /// Holds the user's typed answer as an answer model, separate from the plain userWord
        /// string.
        /// </summary>
        public AnswerDisplayModel stringUserInput { get; set; }
    }


    /// <summary>
    /// A question card whose options are answer models, the kind AnswerView displays.
    /// </summary>
    public class QuestionDisplayModelOptionsContainer : QuestionDisplayModel
    {
        public QuestionDisplayModelOptionsContainer()
        {

        }

        public QuestionDisplayModelOptionsContainer(       int id,        //id
                                                        int protoId,   //id of proto card
                                                        string sound,  //audio id
                                                        string text,
                                                        Texture2D image,
                                                        List<AnswerDisplayModel> optionsContainer,
                                                        bool isNoRsponseHided = false,
                                                        bool isMultiChioseAllowed = false,
                                                        bool isInstruction = false)
            : base(id, protoId, sound, text, image, isNoRsponseHided, isMultiChioseAllowed, isInstruction)
        {
            this.optionsContainer = optionsContainer;
        }

        public List<AnswerDisplayModel> optionsContainer { get; set; }

        /// <summary>
        /// Like the nested-question container, each call appends again and a null list throws.
        /// </summary>
        public void AddChildIntoContainer()
        {
            foreach (AnswerDisplayModel answer in optionsContainer)
            {
                children.Add(answer);
            }
        }
    }
}
