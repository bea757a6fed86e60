/*
 * Registers the services, controller/view pairs and question templates for the assessment
 * experience in this context's container, then builds the top-level experience controller at
 * start. OnSetupBindings runs the base setup and pulls in AssessmentContext. It then resolves
 * IViewFactory and passes it to two helpers. The first binds services, controllers and views and
 * links each controller interface to its view interface. The second registers question templates
 * under string keys. OnStart resolves the same factory again and asks it to create
 * IAssessmentExperienceViewController on the GameObject assigned in the Inspector.
 */
using UnityEngine;
using CYDAVIK.IOC.V1;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.Assessments.V1;

namespace CYDAVIK.AE.V1
{
    /// <summary>
    /// Splits its work between binding time (OnSetupBindings) and start time (OnStart); the only
    /// state it keeps is the Inspector-assigned root object for the experience.
    /// </summary>
    public class AEContext : SharedContext
    {
        /// <summary>
        /// Scene object handed to the view factory in OnStart; if it is left unassigned in the
        /// Inspector, null is what gets passed to Create.
        /// </summary>
        [SerializeField]
        private GameObject _experienceGameObject;

        /// <summary>
        /// Base bindings and those inherited from AssessmentContext are set up before anything is
        /// resolved, because IViewFactory is resolved but never bound in this class and has to be
        /// available from that earlier setup.
        /// </summary>
        protected override void OnSetupBindings()
        {
            base.OnSetupBindings();

            Inherit<AssessmentContext>();

            var viewFactory = Container.Resolve<IViewFactory>();
            // The experience bindings run before the templates, so the single unkeyed
            // ITemplateViewController/ITemplateView link is made ahead of the keyed template
            // bindings added by SetupTemplates.
            SetupAssessmentExperience(viewFactory);
            SetupTemplates(viewFactory);
        }

        /// <summary>
        /// Binds each interface to one concrete class, then pairs each controller interface that
        /// has a view with that view through viewFactory.Link, scoped to AEContext. Services and
        /// the experience and question panel controllers end in AsSingleton. Views and the audio
        /// player, progress bar and card controllers are bound without it, so they get the
        /// container's default lifetime.
        /// </summary>
        private void SetupAssessmentExperience(IViewFactory viewFactory)
        {
            // Bound to its own concrete type rather than to an interface, and marked AsSingleton
            // like the services that follow.
            Container
                .Bind<AssessmentPayloadData>()
                .To<AssessmentPayloadData>()
                .AsSingleton();

            Container
                .Bind<IAssessmentExperienceViewController>()
                .To<AssessmentExperienceViewController>()
                .AsSingleton();

            // The view interface gets no AsSingleton; the Link call below is what ties it to its
            // controller.
            Container
                .Bind<IAssessmentExperienceView>()
                .To<AssessmentExperienceView>();

            // Pairs the experience controller with its view under the AEContext scope; OnStart's
            // Create call on IAssessmentExperienceViewController goes through this pairing.
            viewFactory
                .Link<IAssessmentExperienceViewController, IAssessmentExperienceView>()
                .Scoped<AEContext>();

            // The modal service, web service, question display model factory and card view builder
            // are all AsSingleton bindings with no view linked to them.
            Container
                .Bind<IAssessmentExperienceModalService>()
                .To<AssessmentExperienceModalService>()
                .AsSingleton();

            Container
                .Bind<IAssessmentExperienceWebService>()
                .To<AssessmentExperienceWebService>()
                .AsSingleton();

            Container
                .Bind<IQuestionDisplayModelFactory>()
                .To<QuestionDisplayModelFactory>()
                .AsSingleton();

            Container
                .Bind<IQuestionCardViewBuilder>()
                .To<QuestionCardViewBuilder>()
                .AsSingleton();

            // From here, the audio player, progress bar and card controllers are bound without
            // AsSingleton, unlike the question panel controller below.
            Container
                .Bind<IAudioPlayerViewController>()
                .To<AudioPlayerViewController>();

            Container
                .Bind<IAudioPlayerView>()
                .To<AudioPlayerView>();

            Container
                .Bind<IProgressBarViewController>()
                .To<ProgressBarViewController>();

            Container
                .Bind<IProgressBarView>()
                .To<ProgressBarView>();

            // Besides the experience controller, this is the only view-linked controller marked
            // AsSingleton.
            Container
                .Bind<IQuestionPanelViewController>()
                .To<QuestionPanelViewController>()
                .AsSingleton();

            Container
                .Bind<IQuestionPanelView>()
                .To<QuestionPanelView>();

            Container
                .Bind<ICardViewController>()
                .To<CardViewController>();

            Container
               .Bind<ICardView>()
               .To<CardView>();
            // ICardView is bound to CardView and also given the resource path
            // AssessmentExperience/NewCard; the template registrations later follow the same
            // pattern with a key added as a second argument.
            viewFactory.BindViewFromResources<ICardView>(@"AssessmentExperience/NewCard");

            // Each remaining controller interface is linked to its view interface under the same
            // AEContext scope as the experience pair.
            viewFactory
                .Link<IAudioPlayerViewController, IAudioPlayerView>()
                .Scoped<AEContext>();

            viewFactory
                .Link<IProgressBarViewController, IProgressBarView>()
                .Scoped<AEContext>();

            viewFactory
                 .Link<IQuestionPanelViewController, IQuestionPanelView>()
                .Scoped<AEContext>();

            viewFactory
                .Link<ICardViewController, ICardView>()
                .Scoped<AEContext>();
             
            // The template pair is linked once and without a key, even though SetupTemplates binds
            // both interfaces many times. The keys are passed only to the Bind and
            // BindViewFromResources calls.
            viewFactory
                .Link<ITemplateViewController, ITemplateView>()
                .Scoped<AEContext>();
        }

        /// <summary>
        /// Registers every question template with the same three calls. ITemplateView is bound to
        /// TemplateView under a string key, ITemplateViewController is bound to
        /// TemplateViewController under that key, and a prefab path under Questions/ is tied to
        /// ITemplateView with the key again. The concrete classes never change, so the prefab path
        /// is the only thing that differs between templates. Adding a template means repeating all
        /// three calls with one identical key string.
        /// </summary>
        private void SetupTemplates(IViewFactory viewFactory)
        {
            // First template block, keyed text-question-no-answer; each later block repeats the
            // same three calls with its own key.
            Container
               .Bind<ITemplateView>("text-question-no-answer")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("text-question-no-answer")
                .To<TemplateViewController>();

            // Here the prefab path comes first and the key is the second argument.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_01_Text-question-no-answer", "text-question-no-answer");

            Container
               .Bind<ITemplateView>("single-image-multi-answer-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-multi-answer-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_02_single-image-multi-answer-horizontal", "single-image-multi-answer-horizontal");

            Container
               .Bind<ITemplateView>("single-image-multi-answer-vertical")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-multi-answer-vertical")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_03_single-image-multi-answer-vertical", "single-image-multi-answer-vertical");

            Container
               .Bind<ITemplateView>("multi-image-multi-answer-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("multi-image-multi-answer-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_04_multi-image-multi-answer-horizontal", "multi-image-multi-answer-horizontal");


            // Each key with the sub_ prefix is registered right after the template of the same
            // name without it, and its prefab is one of the 02xx-numbered assets. Here the asset
            // name says single-image-multi-answer-vertical while the key says
            // multi-image-multi-answer-horizontal; the path is what names the prefab.
            Container
               .Bind<ITemplateView>("sub_multi-image-multi-answer-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("sub_multi-image-multi-answer-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_0201_single-image-multi-answer-vertical", "sub_multi-image-multi-answer-horizontal");

            Container
               .Bind<ITemplateView>("no-question-multi-image-answer-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("no-question-multi-image-answer-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_05_no-question-multi-image-answer-horizontal", "no-question-multi-image-answer-horizontal");

            Container
               .Bind<ITemplateView>("single-image-multi-image-answer-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-multi-image-answer-horizontal")
                .To<TemplateViewController>();
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_06_single-image-multi-image-answer-horizontal", "single-image-multi-image-answer-horizontal");

            Container
               .Bind<ITemplateView>("multi-image-multi-image-answer-draggable-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("multi-image-multi-image-answer-draggable-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_07_multi-image-multi-image-answer-draggable-horizontal", "multi-image-multi-image-answer-draggable-horizontal");

            Container
               .Bind<ITemplateView>("sub_multi-image-multi-image-answer-draggable-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("sub_multi-image-multi-image-answer-draggable-horizontal")
                .To<TemplateViewController>();

            // Question_0202_droppable_container is bound here and again under the sub_five-image
            // key below, so two keys share this one prefab.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_0202_droppable_container", "sub_multi-image-multi-image-answer-draggable-horizontal");

            // This key reuses the Question_07 prefab already bound to
            // multi-image-multi-image-answer-draggable-horizontal; the two templates differ only
            // in key, so editing that prefab affects both.
            Container
              .Bind<ITemplateView>("five-image-five-image-answer-draggable-horizontal")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("five-image-five-image-answer-draggable-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_07_multi-image-multi-image-answer-draggable-horizontal", "five-image-five-image-answer-draggable-horizontal");

            Container
              .Bind<ITemplateView>("sub_five-image-five-image-answer-draggable-horizontal")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("sub_five-image-five-image-answer-draggable-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_0202_droppable_container", "sub_five-image-five-image-answer-draggable-horizontal");

            Container
                .Bind<ITemplateView>("single-image-text-question-text-answer-horizontal")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-text-question-text-answer-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_08_single-image-text-question-text-answer-horizontal", "single-image-text-question-text-answer-horizontal");

            Container
               .Bind<ITemplateView>("text-question-text-answer-vertical")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("text-question-text-answer-vertical")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_09_text-question-text-answer-vertical", "text-question-text-answer-vertical");

            Container
               .Bind<ITemplateView>("single-image-text-question-no-answer-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-text-question-no-answer-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_10_single-image-text-question-no-answer-horizontal", "single-image-text-question-no-answer-horizontal");

            Container
               .Bind<ITemplateView>("text-question-multi-answer-vertical")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("text-question-multi-answer-vertical")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_11_text-question-multi-answer-vertical", "text-question-multi-answer-vertical");

            Container
               .Bind<ITemplateView>("single-image-no-answer")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-no-answer")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_12_single-image-no-answer", "single-image-no-answer");

            Container
                .Bind<ITemplateView>("no-question-multi-image-answer-vertical")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("no-question-multi-image-answer-vertical")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_13_no-question-multi-image-answer-vertical", "no-question-multi-image-answer-vertical");

            Container
                .Bind<ITemplateView>("multi-image-single-answer-interactive-center")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("multi-image-single-answer-interactive-center")
                .To<TemplateViewController>();

            // Two keys use rods_and_cubes prefabs: this one uses Question_14, and the -100 variant
            // further down uses Question_28, which is a separate asset.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_14_rods_and_cubes", "multi-image-single-answer-interactive-center");

            Container
               .Bind<ITemplateView>("single-image-no-answer-name")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-no-answer-name")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_15_single-image-no-answer-name", "single-image-no-answer-name");

            Container
             .Bind<ITemplateView>("text-question-multi-answer")
             .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("text-question-multi-answer")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_16_text-question-multi-answer", "text-question-multi-answer");

            Container
               .Bind<ITemplateView>("single-question-select-a-sentence")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-question-select-a-sentence")
                .To<TemplateViewController>();

            // The key and the asset name differ: the key is single-question-select-a-sentence, and
            // the asset is Question_17_single-question-single-answer-vertical.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_17_single-question-single-answer-vertical", "single-question-select-a-sentence");

            Container
             .Bind<ITemplateView>("text-question-select-a-word")
             .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("text-question-select-a-word")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_18_text-question-select-a-word", "text-question-select-a-word");

            Container
                .Bind<ITemplateView>("text-question-compare")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("text-question-compare")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_19_text-question-compare", "text-question-compare");

           Container
                .Bind<ITemplateView>("three-group-multi-answer-sortable")
                .To<TemplateView>();

            Container
               .Bind<ITemplateViewController>("three-group-multi-answer-sortable")
               .To<TemplateViewController>();

            // The sortable three-group key points to Question_20-singular-plural-container, whose
            // name has a hyphen after the number instead of an underscore; the path string has to
            // match the asset name as written.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_20-singular-plural-container", "three-group-multi-answer-sortable");

            Container
                .Bind<ITemplateView>("multi-text-multi-answer-horizontal")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("multi-text-multi-answer-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_21_multi-text-multi-answer-horizontal", "multi-text-multi-answer-horizontal");


            Container
              .Bind<ITemplateView>("sub_multi-text-multi-answer-horizontal")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("sub_multi-text-multi-answer-horizontal")
                .To<TemplateViewController>();

            // Another sub_ key, bound to the Question_0203 asset right after its unprefixed
            // template.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_0203_single-image-multi-answer-vertical", "sub_multi-text-multi-answer-horizontal");

           Container
              .Bind<ITemplateView>("single-text-multi-answer-vertical")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-text-multi-answer-vertical")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_22_single-text-multi-answer-vertical", "single-text-multi-answer-vertical");

            Container
              .Bind<ITemplateView>("single-text-question-no-answer-vertical")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-text-question-no-answer-vertical")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_23_single-text-question-no-answer-vertical", "single-text-question-no-answer-vertical");

            Container
              .Bind<ITemplateView>("single-text-text-answer-vertical")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-text-text-answer-vertical")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_24_single-text-text-answer-vertical", "single-text-text-answer-vertical");

            Container
              .Bind<ITemplateView>("create-a-pictograph-balloons")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("create-a-pictograph-balloons")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_25_create-a-pictograph-balloons", "create-a-pictograph-balloons");

            Container
                .Bind<ITemplateView>("single-image-text-question-multi-answer-vertical")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-text-question-multi-answer-vertical")
                .To<TemplateViewController>();

           // Key and asset name differ again: the key contains text-question, while the
           // Question_26 asset name does not.
           viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_26_single-image-multi-answer-vertical", "single-image-text-question-multi-answer-vertical");

            Container
                .Bind<ITemplateView>("single-image-text-question-text-answer")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("single-image-text-question-text-answer")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_27_single-image-text-question-text-answer", "single-image-text-question-text-answer");

            Container
                .Bind<ITemplateView>("multi-image-single-answer-interactive-center-100")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("multi-image-single-answer-interactive-center-100")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_28_rods_and_cubes", "multi-image-single-answer-interactive-center-100");

            Container
              .Bind<ITemplateView>("create-a-pictograph-fruit")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("create-a-pictograph-fruit")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_29_create-a-pictograph-fruit", "create-a-pictograph-fruit");

            Container
              .Bind<ITemplateView>("multi-image-single-answer-interactive-center-coins")
              .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("multi-image-single-answer-interactive-center-coins")
                .To<TemplateViewController>();

            // The coins variant of the interactive-center key uses the Question_30_money asset.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_30_money", "multi-image-single-answer-interactive-center-coins");

            Container
                .Bind<ITemplateView>("multi-image-circular-draggable-horizontal")
                .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("multi-image-circular-draggable-horizontal")
                .To<TemplateViewController>();

            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_31_multi-image-circular-draggable-horizontal", "multi-image-circular-draggable-horizontal");

            Container
               .Bind<ITemplateView>("sub_multi-image-circular-draggable-horizontal")
               .To<TemplateView>();

            Container
                .Bind<ITemplateViewController>("sub_multi-image-circular-draggable-horizontal")
                .To<TemplateViewController>();

            // The last sub_ key uses Question_0204_droppable_container. Across the sub_ keys, each
            // of the four 02xx assets is used, and 0202 is shared by two keys.
            viewFactory.BindViewFromResources<ITemplateView>(@"Questions/Question_0204_droppable_container", "sub_multi-image-circular-draggable-horizontal");
        }

        /// <summary>
        /// Runs the base start logic first, then builds the experience controller through the view
        /// factory; it depends on the bindings and the Link made in SetupAssessmentExperience.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Resolved again here because OnSetupBindings kept the factory only in a local
            // variable.
            var viewFactory = Container.Resolve<IViewFactory>();

            // _experienceGameObject is the target object for Create; the controller that Create
            // returns is not kept.
            viewFactory.Create<IAssessmentExperienceViewController>(_experienceGameObject);
        }
    }
}
