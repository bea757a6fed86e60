/*
 * Builds the display card for the current assessment screen from the shared payload data. A model
 * subtype and numeric proto id are chosen from the screen template string. CreateCard starts a
 * timed coroutine that asks for every question and answer image, waits up to ten seconds while
 * downloads are pending, builds the card, passes it to the callback and then fetches the next
 * screen to preload its audio and images. Downloaded textures are cached by name, and the image
 * lists of the newest three cards decide which textures can be dropped. QuestionPanelView declares
 * the panel's UI parts, found by child path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Utils;
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// Holds state across cards: the texture cache, the per-card image lists and the
	/// pending-download counter all outlive one CreateCard call and are shared by the download
	/// callbacks.
	/// </summary>
	public class QuestionDisplayModelFactory : IQuestionDisplayModelFactory, IDisposable
	{
		/// <summary>
		/// The four service references are set once in the constructor and cleared in Dispose, so
		/// no method may run after disposal.
		/// </summary>
		private IRemoteAssetResolver _remoteAssetResolver;
		private IAssessmentExperienceWebService _assessmentExperienceWebService;
		private IWebServicesProvider _webServicesProvider;
		private ICommandDispatcher _commandDispatcher;

		/// <summary>
		/// Filled through the Inject attribute rather than the constructor; every build and
		/// download step reads the current screen from it.
		/// </summary>
		[Inject] private AssessmentPayloadData _assessmentPayloadData;
		/// <summary>
		/// Keyed by texture name; AddImage fills it and the build step looks images up by the
		/// payload's image string, so a texture is found only when those two strings match.
		/// </summary>
		private Dictionary<String, Texture2D> _loadedImages = new Dictionary<string, Texture2D>();
		/// <summary>
		/// One list of image names per built card, oldest first, used to decide which cached
		/// textures are still needed.
		/// </summary>
		private List<List<String>> _imagesForCards = new List<List<string>>();
		/// <summary>
		/// Raised by DownloadImage and lowered by AddImage; the card coroutine waits while it is
		/// above zero.
		/// </summary>
		private int _pendingImageTransactions = 0;
		/// <summary>
		/// When more than this many card image lists are held, the oldest list is released.
		/// </summary>
		private const int _cardsToMaintain = 3;

		/// <summary>
		/// Private, so code outside the class cannot construct it with new; the four services
		/// arrive as parameters.
		/// </summary>
		private QuestionDisplayModelFactory(IRemoteAssetResolver remoteAssetResolver, IAssessmentExperienceWebService assessmentExperienceWebService, IWebServicesProvider webServicesProvider, ICommandDispatcher commandDispatcher)
		{
			_remoteAssetResolver = remoteAssetResolver;
			_assessmentExperienceWebService = assessmentExperienceWebService;
			_webServicesProvider = webServicesProvider;
			_commandDispatcher = commandDispatcher;
		}

		/// <summary>
		/// Empties both caches and drops every service and payload reference, then asks Unity to
		/// unload unreferenced assets so released textures can be freed.
		/// </summary>
		public void Dispose()
		{
			_loadedImages.Clear();
			_imagesForCards.Clear();
			_remoteAssetResolver = null;
			_assessmentExperienceWebService = null;
			_webServicesProvider = null;
			_commandDispatcher = null;
			_assessmentPayloadData = null;
			
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		/// <summary>
		/// Turns the payload into one card. A completed assessment gets a plain card with proto id
		/// 1 and nothing else. Otherwise the template string picks the type and proto id, and
		/// question and answer models are attached by one of two paths: several questions or
		/// exactly one.
		/// </summary>
		private QuestionDisplayModel BuildQuestionCardFromJson()
		{
			var cardPrefab = new QuestionDisplayModel();
			if (_assessmentPayloadData.IsCompleted)
			{
				cardPrefab.protoId = 1;
				return cardPrefab;
			}

			cardPrefab.isInstruction = false;
			bool isOptionsContainer = false;

			var tempMultiDisplayProtoId = 0;

			// Reset on every build so an earlier screen's no-response state does not carry over.
			_assessmentPayloadData.IsNoResponse = false;

			// An empty template falls back to the instruction card, which the switch maps to proto
			// id 1 with isInstruction set.
			if (String.IsNullOrEmpty(_assessmentPayloadData.ScreenPrefab))
			{
				_assessmentPayloadData.ScreenPrefab = "text-question-no-answer";
			}

			var questionType = _assessmentPayloadData.ScreenPrefab;
			Debug.Log("QUESITON TYPE: " + questionType);

			// Options-container templates set isOptionsContainer. Multi-question templates also
			// set tempMultiDisplayProtoId (201 to 204), which becomes the proto id of each child
			// question container and, negated, of its answers.
			switch (questionType)
			{
				case "text-question-no-answer":
					cardPrefab.protoId = 1;
					cardPrefab.isInstruction = true;
					break;
				case "single-image-multi-answer-horizontal":
					cardPrefab = new QuestionDisplayModelOptionsContainer();
					cardPrefab.protoId = 2;
					isOptionsContainer = true;
					break;
				case "single-image-multi-answer-vertical":
					cardPrefab = new QuestionDisplayModelOptionsContainer();
					cardPrefab.protoId = 3;
					isOptionsContainer = true;
					break;
				case "multi-image-multi-answer-horizontal":
					cardPrefab = new QuestionDisplayModelMultiQuestionDisplayContainer();
					cardPrefab.protoId = 4;
					tempMultiDisplayProtoId = 201;
					isOptionsContainer = true;
					break;
				case "no-question-multi-image-answer-horizontal":
					cardPrefab = new QuestionDisplayModelOptionsContainer();
					cardPrefab.protoId = 5;
					isOptionsContainer = true;
					break;
				case "single-image-multi-image-answer-horizontal":
					cardPrefab = new QuestionDisplayModelOptionsContainer();
					cardPrefab.protoId = 6;
					isOptionsContainer = true;
					break;
				case "multi-image-multi-image-answer-draggable-horizontal":
					cardPrefab = new QuestionDisplayModelMultiQuestionDisplayContainer();
					cardPrefab.protoId = 7;
					tempMultiDisplayProtoId = 202;
					isOptionsContainer = true;
					break;

				case "single-image-text-question-text-answer-horizontal":
					cardPrefab = new QuestionDisplayModelOneWordAnswer();
					cardPrefab.protoId = 8;
					break;
				case "text-question-text-answer-vertical":
					cardPrefab = new QuestionDisplayModelOneWordAnswer();
					cardPrefab.protoId = 9;
					break;
				case "single-image-text-question-no-answer-horizontal":
					cardPrefab.protoId = 10;
					break;
				case "text-question-multi-answer-vertical":
					cardPrefab = new QuestionDisplayModelOptionsContainer();
					cardPrefab.protoId = 11;
					isOptionsContainer = true;
					break;
				case "single-image-no-answer":
					cardPrefab.protoId = 12;
					break;
				case "no-question-multi-image-answer-vertical":
					cardPrefab = new QuestionDisplayModelOptionsContainer();
					cardPrefab.protoId = 13;
					isOptionsContainer = true;
					break;
				case "multi-image-single-answer-interactive-center":
					cardPrefab.protoId = 14;
					break;
				case "single-image-no-answer-name":
					cardPrefab.protoId = 15;
					break;
				// Maps to the same proto ids (7 and 202) as the draggable horizontal template
				// above, so both templates build the same card shape.
				case "five-image-five-image-answer-draggable-horizontal":
					cardPrefab = new QuestionDisplayModelMultiQuestionDisplayContainer();
					cardPrefab.protoId = 7;
					tempMultiDisplayProtoId = 202;
					isOptionsContainer = true;
					break;

				case "text-question-multi-answer":
					cardPrefab.isLegacy = false;
					cardPrefab.protoId = 16;
					break;
				case "single-question-select-a-sentence":
					cardPrefab.protoId = 17;
					break;
				case "text-question-select-a-word":
					cardPrefab.protoId = 18;
					break;
				case "text-question-compare":
					cardPrefab.protoId = 19;
					break;
				case "three-group-multi-answer-sortable":
					cardPrefab.protoId = 20;
					cardPrefab.isLegacy = false;
					break;
				case "multi-text-multi-answer-horizontal":
					cardPrefab = new QuestionDisplayModelMultiQuestionDisplayContainer();
					cardPrefab.protoId = 21;
					tempMultiDisplayProtoId = 203;
					isOptionsContainer = true;
					break;
				case "single-text-multi-answer-vertical":
					cardPrefab.protoId = 22;
					break;
				case "single-text-question-no-answer-vertical":
					cardPrefab.protoId = 23;
					break;
				case "single-text-text-answer-vertical":
					cardPrefab.protoId = 24;
					break;
				case "create-a-pictograph-balloons":
					cardPrefab.protoId = 25;
					break;
				case "single-image-text-question-multi-answer-vertical":
					cardPrefab.protoId = 26;
					break;
				case "single-image-text-question-text-answer":
					cardPrefab.protoId = 27;
					break;
				case "multi-image-single-answer-interactive-center-100":
					cardPrefab.protoId = 28;
					break;
				case "create-a-pictograph-fruit":
					cardPrefab.protoId = 29;
					break;
                case "multi-image-single-answer-interactive-center-coins":
                    cardPrefab.protoId = 30;
                    break;
                case "multi-image-circular-draggable-horizontal":
                    cardPrefab = new QuestionDisplayModelMultiQuestionDisplayContainer();
                    cardPrefab.protoId = 31;
                    tempMultiDisplayProtoId = 204;
                    isOptionsContainer = true;
                    break;
				// An unknown template is logged, and the base model keeps its unset proto id; its
				// template name is still recorded below.
				default:
					Debug.LogError("No question prefab to match the type: " + questionType);
					break;
			}

			cardPrefab.templateName = questionType;
			CYDAVIKLog.Log(AssessmentLogCat.Experience, $"Build Question Card with protoID {cardPrefab.protoId} and Object Type {cardPrefab.GetType()}");
			// Multi-question path. It works only when the switch chose the multi-question
			// container; any other type returns null, and that null reaches the CreateCard
			// callback.
			if (_assessmentPayloadData.QuestionsNumber > 1)
			{
				cardPrefab.isNoRsponseHided = !Convert.ToBoolean(_assessmentPayloadData.ScreenShowNoResponse);
				// isInstruction for the whole card comes from the first question's Validation
				// value, not from the template case.
				cardPrefab.isInstruction = Convert.ToBoolean(_assessmentPayloadData.Questions[0].Validation);
				cardPrefab.sound = _assessmentPayloadData.ScreenAudio;

				if (cardPrefab.GetType() != typeof(QuestionDisplayModelMultiQuestionDisplayContainer))
				{
					Debug.Log("Error on creating card: " + cardPrefab.name + " | proto ID: " + cardPrefab.protoId + " | question type: " + questionType);

					var temp_answer = new AnswerResponseModel();
					temp_answer.value = "no_response";
					return null;
				}

				(cardPrefab as QuestionDisplayModelMultiQuestionDisplayContainer).optionsContainer = new List<QuestionDisplayModel>();

				// Each question becomes its own options container carrying the template's child
				// proto id, for example 201 for the horizontal multi-image template.
				for (int i = 0; i < _assessmentPayloadData.QuestionsNumber; i++)
				{
					var tempCardContainer = new QuestionDisplayModelOptionsContainer();
					tempCardContainer.optionsContainer = new List<AnswerDisplayModel>();
					tempCardContainer.protoId = tempMultiDisplayProtoId;
					tempCardContainer.id = _assessmentPayloadData.Questions[i].Id;
					tempCardContainer.text = _assessmentPayloadData.Questions[i].Text.ParseMarkup();

					#region [INSERT TEXTURES FOR MULTI QUESTION DISPLAY]
					// An empty image string and the literal "blank" both mean no image. A cached
					// texture is attached. Anything else only flags the card as missing images and
					// leaves the container's image unset.
					if(String.IsNullOrEmpty(_assessmentPayloadData.Questions[i].Image))
					{
						// NO IMAGE
						tempCardContainer.image = null;
					}
					else if(_assessmentPayloadData.Questions[i].Image == "blank")
					{
						// BLANK IMAGE
						tempCardContainer.image = null;
					}
					else if (_loadedImages.ContainsKey(_assessmentPayloadData.Questions[i].Image))
					{
						// HAS IMAGE
						tempCardContainer.image = _loadedImages[_assessmentPayloadData.Questions[i].Image];
					}
					else	
					{
						cardPrefab.isMissingImages = true;
					}
					#endregion

					tempCardContainer.isMultiChoiceAllowed = false;
					if (_assessmentPayloadData.Questions[i].AnswerIDs != null)
					{
						// Answers follow the order of the question's AnswerIDs, and each ID scans
						// the whole answer list. For AnswerIDs [5, 3], answer 5 is added before
						// answer 3 whatever their order in Answers.
						for (int j = 0; j < _assessmentPayloadData.Questions[i].AnswerIDs.Length; j++)
						{
							foreach (var answer in _assessmentPayloadData.Answers)
							{
								if (answer.Id != _assessmentPayloadData.Questions[i].AnswerIDs[j])
									continue;

								var tempAnswer = new AnswerDisplayModel();
                                tempAnswer.id = _assessmentPayloadData.Questions[i].AnswerIDs[j];
                                // Answer proto ids are the negated child id, so 201 becomes -201.
                                tempAnswer.protoId = -(tempMultiDisplayProtoId);
								// A null Position is stored as order 0.
								tempAnswer.Order = answer.Position == null ? 0 : (int)answer.Position;
								#region [INSERT TEXTURES FOR MULTI QUESTION DISPLAY - ANSWERS]
								if(String.IsNullOrEmpty(answer.Image))
								{
									// NO IMAGE
									tempAnswer.image = null;
								}
								else if(_loadedImages.ContainsKey(answer.Image))
								{
									// HAS IMAGE
									tempAnswer.image = _loadedImages[answer.Image];
								}
								else
								{
									cardPrefab.isMissingImages = true;
								}
								#endregion
								// Unlike the single-question path, answer text here is copied
								// without ParseMarkup.
								tempAnswer.Text = answer.Text;
								tempAnswer.answerType = answer.Type;
								tempAnswer.Value = answer.Value;

								tempCardContainer.optionsContainer.Add(tempAnswer);
							}
						}
					}

					tempCardContainer.AddChildIntoContainer();

					// Every multi-container case in the switch sets isOptionsContainer, so each
					// question container is added whenever this path is reached.
					if (isOptionsContainer)
						(cardPrefab as QuestionDisplayModelMultiQuestionDisplayContainer).optionsContainer.Add(tempCardContainer);
				}

				(cardPrefab as QuestionDisplayModelMultiQuestionDisplayContainer).AddChildIntoContainer();
			}

			// Single-question path. The loop runs exactly once and fills the card itself instead
			// of child containers. A payload with zero questions skips both paths and returns the
			// bare typed card.
			if (_assessmentPayloadData.QuestionsNumber == 1)
			{
				for (int i = 0; i < _assessmentPayloadData.QuestionsNumber; i++)
				{
					cardPrefab.id = _assessmentPayloadData.Questions[i].Id;
					cardPrefab.text = _assessmentPayloadData.Questions[i].Text.ParseMarkup();
					// A missing cached image is logged and flagged, and the card image is set to
					// null, so a timed-out download still yields a usable card.
					if(String.IsNullOrEmpty(_assessmentPayloadData.Questions[i].Image))
					{
						cardPrefab.image = null;
					}
					else if (_loadedImages.ContainsKey(_assessmentPayloadData.Questions[i].Image))
					{
						cardPrefab.image = _loadedImages[_assessmentPayloadData.Questions[i].Image];
					}
					else
					{
						CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Missing Question image "
							+ _assessmentPayloadData.Questions[i].Image);
						cardPrefab.isMissingImages = true;
						cardPrefab.image = null;
					}
					
					cardPrefab.isNoRsponseHided = !Convert.ToBoolean(_assessmentPayloadData.ScreenShowNoResponse);
					cardPrefab.sound = _assessmentPayloadData.ScreenAudio;
					cardPrefab.isMultiChoiceAllowed = false;
				}
				if (_assessmentPayloadData.Answers != null) 
				{
					// Every answer in the payload is attached to the card's children, with markup
					// parsed and a proto id negated from the card, so card 8 gives answers -8.
					for (int i = 0; i < _assessmentPayloadData.Answers.Count; i++)
					{
						var tempAnswer = new AnswerDisplayModel();
						tempAnswer.id = _assessmentPayloadData.Answers[i].Id;
						tempAnswer.Value = _assessmentPayloadData.Answers[i].Value;
						tempAnswer.Text = _assessmentPayloadData.Answers[i].Text.ParseMarkup();
						tempAnswer.answerType = _assessmentPayloadData.Answers[i].Type;
						tempAnswer.Order = _assessmentPayloadData.Answers[i].Position == null ? 0 : (int)_assessmentPayloadData.Answers[i].Position;
						tempAnswer.protoId = -cardPrefab.protoId;
						if (String.IsNullOrEmpty(_assessmentPayloadData.Answers[i].Image))
						{
							tempAnswer.image = null;
						}
						else if(_loadedImages.ContainsKey(_assessmentPayloadData.Answers[i].Image))
						{
							tempAnswer.image = _loadedImages[_assessmentPayloadData.Answers[i].Image];
						}
						else
						{
							CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Missing Answer Image "
								+ _assessmentPayloadData.Answers[i].Image);
							cardPrefab.isMissingImages = true;
						}
						
						cardPrefab.children.Add(tempAnswer);
					}
					
					// Option containers start with a new empty options list before
					// AddChildIntoContainer runs on the children collected above.
					if (isOptionsContainer)
					{
						(cardPrefab as QuestionDisplayModelOptionsContainer).optionsContainer = new List<AnswerDisplayModel>();
						(cardPrefab as QuestionDisplayModelOptionsContainer).AddChildIntoContainer();
					}
				}
	            else if (_assessmentPayloadData.Answers != null && cardPrefab.GetType() == typeof(QuestionDisplayModelOneWordAnswer))
	            {
	            	var tempAnswer = new AnswerDisplayModel();
					tempAnswer.protoId = -cardPrefab.protoId;
					tempAnswer.id = _assessmentPayloadData.Answers[0].Id;
					tempAnswer.image = null;
					tempAnswer.Value = _assessmentPayloadData.Answers[0].Value;
					tempAnswer.answerType = _assessmentPayloadData.Answers[0].Type;
					cardPrefab.children.Add(tempAnswer);
	            }
	        }

			// Reads Answers.Count only when the answer list is present, like the branches above.
			if (_assessmentPayloadData.Answers != null && _assessmentPayloadData.Answers.Count > 0)
			{
				// The card's answer type is the first answer's type, cast to int.
				cardPrefab.answerType = (int) _assessmentPayloadData.Answers[0].Type;
			}

			return cardPrefab;
		}

		/// <summary>
		/// Returns at once. The card arrives later through the callback, on a coroutine driven by
		/// the MovementEffects timing runner.
		/// </summary>
		public void CreateCard(Action<QuestionDisplayModel> callback)
		{
			CYDAVIKLog.Log(AssessmentLogCat.Experience, "Create Card");
			MovementEffects.Timing.RunCoroutine(CreateCardCoroutine(callback));
		}

		/// <summary>
		/// The order matters: request images, wait, build, call back, then preload. Preloading last
		/// means its downloads overlap with the user viewing the current card.
		/// </summary>
		private IEnumerator<float> CreateCardCoroutine(Action<QuestionDisplayModel> callback)
		{
			// Runs synchronously despite its name. It only starts downloads, and those raise the
			// pending counter the loop below watches.
			LoadImagesCoroutine();
			//This loop pauses execution of creating a card, if we don't have the images needed for the card yet. 
			float timeElapsed = 0f;
			// Waits one frame per yield, adding Time.deltaTime each pass. After ten seconds it
			// stops waiting and builds anyway, marking any still-missing images on the card.
			// Preloads started by the previous card also count here.
			while(_pendingImageTransactions > 0)
			{
				timeElapsed += Time.deltaTime;
				if(timeElapsed >= 10f)
					break;
				yield return 0f;
			}
			var card = BuildQuestionCardFromJson();
			if(callback != null)
				callback(card);
			// Asks for the screen after the current one so its images are likely cached by the
			// next CreateCard.
			PreloadNextCard();
		}

		/// <summary>
		/// Uses the current assessment id, screen id and form variation; the response goes to
		/// OnPreloadNextImages.
		/// </summary>
		private void PreloadNextCard()
		{
		    _assessmentExperienceWebService.GetNextScreen(
		        _assessmentPayloadData.Id,
		        _assessmentPayloadData.ScreenId,
		        _assessmentPayloadData.InstanceFormVariation,
		        OnPreloadNextImages);
		}

		/// <summary>
		/// Does nothing when question or screen info is absent. Only the first screen entry is
		/// used, and an empty screen dictionary yields a null value that is skipped.
		/// </summary>
		private void OnPreloadNextImages(CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload> cydavikWebServicesResponse) {
		    AssessmentExperienceInfoPayload payLoad = cydavikWebServicesResponse.m_payload;
		    if (payLoad.m_questionsInfo == null || payLoad.m_screenInfo == null) return;
		    ScreenInfoData screenData = payLoad.m_screenInfo.FirstOrDefault().Value;
		    if (screenData != null) {
                if (!String.IsNullOrEmpty(screenData.m_audioLocation)) {
                    string path = _webServicesProvider.GetDomainWithKey("cdn_content_root_url")
                        + "/AssessmentScreens/" + screenData.m_id + "/" + screenData.m_audioLocation;

		            SoundConfigParamObject sound = new SoundConfigParamObject {
                        m_groupType = AudioGroupType.CONTENT_AUDIO,
                        m_isLooped = false,
                        m_isPlayOnAwake = false,
                        m_isPlayOnLoad = false,
                        m_pathToClip = path,
                        m_uniqueId = screenData.m_audioLocation,
                        m_tag = "assessments"
                    };
		            UnityAudioPlayerController.instance.PreloadSound(sound);
                    _commandDispatcher.Dispatch(new AssessmentPreloadingAudioCommand(screenData.m_id, screenData.m_audioLocation));
                }

                // Each question and answer image of the next screen is downloaded into the shared
                // cache. The dispatched command's last argument is true for question images and
                // false for answer images.
                foreach (QuestionInfoData item in payLoad.m_questionsInfo.Values) {
                    if (!String.IsNullOrEmpty(item.m_image)) {
                        DownloadImage(screenData.m_id, item.m_image);

                        _commandDispatcher.Dispatch(new AssessmentPreloadingImageCommand(screenData.m_id, item.m_image, item.m_questionID, true));
                    }
                }
                if (payLoad.m_answersInfo != null)
                foreach (AnswerInfoData item in payLoad.m_answersInfo.Values) {
                    if (!String.IsNullOrEmpty(item.m_image)) {
                        DownloadImage(screenData.m_id, item.m_image);

                        _commandDispatcher.Dispatch(new AssessmentPreloadingImageCommand(screenData.m_id, item.m_image, item.m_answerID, false));
                    }
                }
            }
		}

        /// <summary>
        /// Collects the image names needed by the current questions and answers and reports each
        /// one as loading. Names not yet cached are downloaded; cached ones are reported as loaded
        /// straight away.
        /// </summary>
        private void LoadImagesCoroutine()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "Loading Images");
            List<string> neededImages = new List<string>();
            for (int i = 0; i < _assessmentPayloadData.QuestionsNumber; i++)
            {
                AssessmentExperienceQuestion thisQuestion = _assessmentPayloadData.Questions[i];
                if (!String.IsNullOrEmpty(thisQuestion.Image))
                {
                    _commandDispatcher.Dispatch(new ScreenImageLoadingCommmand(_assessmentPayloadData.ScreenId, thisQuestion.Image, thisQuestion.Id, false));
                    neededImages.Add(thisQuestion.Image);
                }
            }
            for (int i = 0; i < _assessmentPayloadData.AnswersNumber; i++)
            {
                AssessmentExperienceAnswer thisAnswer = _assessmentPayloadData.Answers[i];
                if (!String.IsNullOrEmpty(thisAnswer.Image))
                {
                    _commandDispatcher.Dispatch(new ScreenImageLoadingCommmand(_assessmentPayloadData.ScreenId, thisAnswer.Image, thisAnswer.Id, false));
                    neededImages.Add(thisAnswer.Image);
                }
            }
            for (int i = 0; i < neededImages.Count; i++)
            {
                if (!_loadedImages.ContainsKey(neededImages[i]))
                {
                    DownloadImage(_assessmentPayloadData.ScreenId, neededImages[i]);
                }
                else
                {
                    _commandDispatcher.Dispatch(new ScreenImageLoadedCommmand(neededImages[i]));
                }
            }

            // Records this card's images. With four lists held, for example, the oldest list is
            // released so three remain.
            _imagesForCards.Add(neededImages);
            if (_imagesForCards.Count > _cardsToMaintain)
            {
                RemoveOlderCardImages();
            }
        }

        /// <summary>
        /// Each image of the oldest card is kept if any newer card list still names it; otherwise
        /// it is removed from the cache. The oldest list is then dropped and a collection is
        /// forced.
        /// </summary>
        private void RemoveOlderCardImages()
        {
			var cardToRemove = _imagesForCards[0];
            for (int i = 0; i < cardToRemove.Count; i++)
            {
                bool matchFound = false;
                // Starts at 1 because index 0 is the list being released.
                for (int j = 1; j < _imagesForCards.Count; j++)
                {
                    if (_imagesForCards[j].Contains(cardToRemove[i]))
                    {
                        matchFound = true;
                        break;
                    }
                }
                if (!matchFound)
                {
                    if (_loadedImages.ContainsKey(cardToRemove[i]))
                    {
                        _loadedImages[cardToRemove[i]] = null;
                        _loadedImages.Remove(cardToRemove[i]);
                    }
                }
            }
			_imagesForCards.RemoveAt(0);
            GC.Collect();
        }

        /// <summary>
        /// The counter is raised before the request is made, so the wait loop sees the download
        /// even if the callback runs immediately. The image URL is the CDN root plus
        /// AssessmentScreens/&lt;screen id&gt;/&lt;image&gt;.
        /// </summary>
        private void DownloadImage(int screenId, String image)
        {
            string path = "AssessmentScreens/" + screenId + "/" + image;
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "Download Image: " + path);
            _pendingImageTransactions++;
            _remoteAssetResolver.ResolveImage(_webServicesProvider.GetDomainWithKey("cdn_content_root_url") + "/" + path, AddImage);
        }

		/// <summary>
		/// Lowers the counter for null textures too, so a failed load that still calls back does
		/// not hold the wait loop. A name already cached is not replaced, but the loaded command is
		/// sent either way.
		/// </summary>
		private void AddImage(Texture2D texture)
		{
			_pendingImageTransactions--;
			
			if(texture != null)
			{
				CYDAVIKLog.Log(AssessmentLogCat.Experience, "Add Texture: " + texture.name);
				if(!_loadedImages.ContainsKey(texture.name))
					_loadedImages.Add(texture.name, texture);
				_commandDispatcher.Dispatch(new ScreenImageLoadedCommmand(texture.name));
			}
			else
			{
				CYDAVIKLog.LogWarning(AssessmentLogCat.WebServices, "Null texture "); 
			}
		}
    }

    /// <summary>
    /// Each property is filled from the child object at the given path under this view. ToggleGroup
    /// takes no path.
    /// </summary>
    public class QuestionPanelView : View, IQuestionPanelView
    {
        [ChildReference("CardParent/Submit")]
        public Button NextButton { get; set; }

        [ChildReference("CardParent/SkipButton")]
        public Button SkipButton { get; set; }

        [ChildReference]
        public ToggleGroup ToggleGroup { get; set; }

        [ChildReference("CardParent/AudioPlayer")]
        public IAudioPlayerViewController AudioPlayer { get; set; }

        [ChildReference("QuestionCardProgressPanel")]
        public IProgressBarViewController ProgressBar { get; set; }

        [ChildReference("CardParent/isNoResponse")]
        public Toggle NoResponseToggle { get; set; }

        [ChildReference("CardParent")]
        public CanvasGroup FadeTarget { get; set; }

        [ChildReference("CardParent/QuestionParent")]
        public Transform QuestionParent { get; set; }

        /// <summary>
        /// Runs base cleanup first, then drops the two controller references.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            AudioPlayer = null;
            ProgressBar = null;
        }
    }
}
