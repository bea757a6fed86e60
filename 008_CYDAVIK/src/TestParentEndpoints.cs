/*
 * Drives the parent account calls on MasterUserDataManager from a Unity scene and logs every
 * outcome. Start caches the manager from UserDataManager.instance, and RunTests then fires each
 * test method in turn. Several tests send one request with plausible input and another with input
 * meant to be rejected, passing the same success and error handlers to both. Success handlers log
 * the typed payload's ToString and error handlers log the IEndpointError's ToString. Results are
 * read from the Unity console rather than asserted.
 */
using UnityEngine;
using System;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UserData;

public class TestParentEndpoints : MonoBehaviour
{
    /// <summary>
    /// Set once in Start. Every test dereferences it, so calling RunTests before Start has run
    /// throws a NullReferenceException.
    /// </summary>
    private CYDAVIK.DalneTia.Models.Parent.MasterUserDataManager mudm;
    // Start is called before the first frame update
    void Start()
    {
        this.mudm = UserDataManager.instance.MasterUserData;
    }

    /// <summary>
    /// Nothing here waits for an earlier request's callback. The order of log lines therefore
    /// depends on when MasterUserDataManager invokes the handlers, not on the order of this list.
    /// </summary>
    public void RunTests()
    {
        TestSetParentSettingsLanguage();
        TestGetParentSettingsLanguage();
        TestGetBillingInfo();
        TestGetMyAccountInfo();
        TestGetSubscriptionInfo();
        TestGetTransactionHistory();
        TestSetMyAccountInfo();
        TestUpdateAccountPassword();
        TestUpdateBillingMethod();
        TestDeleteChild();
        TestGetChildrenInfo();
        TestGetUserSettings();
        TestResetChildPath();
        TestSetUserSettings();
        TestValidatePassword();

    }

    private void TestSetParentSettingsLanguage()
    {
        // A valid language code comes first, then a string meant to be refused, so both the
        // success and error handlers get exercised.
        mudm.SetParentSettingsLanguage("en",
            OnSetParentSettingsLanguageSuccess,
            OnSetParentSettingsLanguageError);

        mudm.SetParentSettingsLanguage("INVALID DATA",
            OnSetParentSettingsLanguageSuccess,
            OnSetParentSettingsLanguageError);


    }
    /// <summary>
    /// The same handler serves both requests above, so a log line does not say which input produced
    /// it.
    /// </summary>
    void OnSetParentSettingsLanguageSuccess(SetParentSettingsLanguage payload)
    {
        Debug.Log("OnSetParentSettingsLanguageSuccess | Payload contents: " + payload.ToString());
    }
    /// <summary>
    /// Error handlers accept IEndpointError rather than a concrete class, so one signature fits
    /// every endpoint's error class.
    /// </summary>
    private void OnSetParentSettingsLanguageError(IEndpointError error)
    {
        Debug.Log("OnSetParentSettingsLanguageError | error contents: " + error.ToString());
    }

    private void TestGetParentSettingsLanguage()
    {
        // Takes no input, so only one request is sent and either handler may fire.
        mudm.GetParentSettingsLanguage(
            OnGetParentSettingsLanguageSuccess,
            OnGetParentSettingsLanguageError);
    }
    void OnGetParentSettingsLanguageSuccess(GetParentSettingsLanguage payload)
    {
        Debug.Log("OnGetParentSettingsLanguageSuccess | Payload contents: " + payload.ToString());
    }
    private void OnGetParentSettingsLanguageError(IEndpointError error)
    {
        Debug.Log("OnGetParentSettingsLanguageError | error contents: " + error.ToString());
    }

    private void TestGetBillingInfo() {
        mudm.GetBillingInfo(
            OnGetBillingInfoSuccess,
            OnGetBillingInfoError);
    }
    void OnGetBillingInfoSuccess(GetBillingInfo payload)
    {
        Debug.Log("OnGetBillingInfoSuccess | Payload contents: " + payload.ToString());
    }
    private void OnGetBillingInfoError(IEndpointError error)
    {
        Debug.Log("OnGetBillingInfoError | error contents: " + error.ToString());
    }

    private void TestGetMyAccountInfo()
    {
        mudm.GetMyAccountInfo(
            OnGetMyAccountInfoSuccess,
            OnGetMyAccountInfoError);
    }
    void OnGetMyAccountInfoSuccess(GetMyAccountInfo payload)
    {
        Debug.Log("OnGetMyAccountInfoSuccess | Payload contents: " + payload.ToString());
    }
    private void OnGetMyAccountInfoError(IEndpointError error)
    {
        Debug.Log("OnGetMyAccountInfoError | error contents: " + error.ToString());
    }

    private void TestGetSubscriptionInfo()
    {
        mudm.GetSubscriptionInfo(
            OnGetSubscriptionInfoSuccess,
            OnGetSubscriptionInfoError);
    }
    void OnGetSubscriptionInfoSuccess(GetSubscriptionInfo payload)
    {
        Debug.Log("OnGetSubscriptionInfoSuccess | Payload contents: " + payload.ToString());
    }
    private void OnGetSubscriptionInfoError(IEndpointError error)
    {
        Debug.Log("OnGetSubscriptionInfoError | error contents: " + error.ToString());
    }

    private void TestGetTransactionHistory() 
    {
        mudm.GetTransactionHistory(
            OnGetTransactionHistorySuccess,
            OnGetTransactionHistoryError);
    }
    void OnGetTransactionHistorySuccess(GetTransactionHistory payload)
    {
        Debug.Log("OnGetTransactionHistorySuccess | Payload contents: " + payload.ToString());
    }
    private void OnGetTransactionHistoryError(IEndpointError error)
    {
        Debug.Log("OnGetTransactionHistoryError | error contents: " + error.ToString());
    }

    private void TestSetMyAccountInfo()
    {
        // The int overload of Random.Range excludes its maximum, giving 0 to 1000000. Each run
        // thus most likely sends an address that differs from earlier runs.
        int randNo = UnityEngine.Random.Range(0, 1000001);
        string email = "testparentendpoint" + randNo + "@test.com";
        string badEmail = "BAD EMAIL";
        string phone = "123456789";
        string badPhone = "cheese-whiz";

        // The first call pairs a well-formed address with a digits-only phone. The second uses an
        // address with no @ and a phone with no digits, and is aimed at the error handler.
        mudm.SetMyAccountInfo(email, phone, OnSetMyAccountInfoSuccess, OnSetMyAccountInfoError);

        mudm.SetMyAccountInfo(badEmail, badPhone, OnSetMyAccountInfoSuccess, OnSetMyAccountInfoError);

    }
    void OnSetMyAccountInfoSuccess(SetMyAccountInfo payload)
    {
        Debug.Log("OnSetMyAccountInfoSuccess | Payload contents: " + payload.ToString());
    }
    private void OnSetMyAccountInfoError(IEndpointError error)
    {
        Debug.Log("OnSetMyAccountInfoError | error contents: " + error.ToString());
    }

    private void TestUpdateAccountPassword()
    {
        // Each call passes the current password first and the replacement second. The later calls
        // present newPassword as current, so their outcome depends on the first call's change
        // having been applied.
        string password = "password";
        string newPassword = "password123";
        string goodNewPassword = "123456789";
        string badNewPassword = string.Empty;

        mudm.UpdateAccountPassword(password, newPassword, OnUpdateAccountPasswordSuccess, OnUpdateAccountPasswordError);

        mudm.UpdateAccountPassword(newPassword, goodNewPassword, OnUpdateAccountPasswordSuccess, OnUpdateAccountPasswordError);

        // An empty replacement is the input meant to reach the error handler.
        mudm.UpdateAccountPassword(newPassword, badNewPassword, OnUpdateAccountPasswordSuccess, OnUpdateAccountPasswordError);
    }

    void OnUpdateAccountPasswordSuccess(UpdateAccountPassword payload)
    {
        Debug.Log("OnUpdateAccountPasswordSuccess | Payload contents: " + payload.ToString());
    }

    private void OnUpdateAccountPasswordError(IEndpointError error)
    {
        Debug.Log("OnUpdateAccountPasswordError | error contents: " + error.ToString());
    }

    private void TestUpdateBillingMethod()
    {
        // The good set uses plausible values for each field. The bad set uses negative numbers and
        // a symbols-only name, aimed at the error handler.
        string goodName = "TestFirstName TestLastName";
        string goodCCNo = "111222333444";
        int goodExpireYear = 2020;
        int goodExpireMonth = 1;
        int goodRunNo = 111;
        int goodZip = 91206;

        string badName = "@!#$ ";
        string badCCNO = "-3";
        int badExpireYear = -12500;
        int badExpireMonth = -777;
        int badRunNo = -999999;
        int badZip = -56;


        // Arguments go in the order name, number, expiry year, expiry month, run number and zip,
        // then the two handlers.
        mudm.UpdateBillingMethodForCreditCard(goodName, goodCCNo, goodExpireYear, goodExpireMonth, goodRunNo, goodZip, OnUpdateBillingMethodSuccess, OnUpdateBillingMethodError);

        mudm.UpdateBillingMethodForCreditCard(badName, badCCNO, badExpireYear, badExpireMonth, badRunNo, badZip, OnUpdateBillingMethodSuccess, OnUpdateBillingMethodError);

        // Unlike the card variant, the PayPal call takes no details. All three calls share the
        // UpdateBillingMethod handlers.
        mudm.UpdateBillingMethodForPayPal(OnUpdateBillingMethodSuccess, OnUpdateBillingMethodError);
    }

    void OnUpdateBillingMethodSuccess(UpdateBillingMethod payload)
    {
        Debug.Log("OnUpdateBillingMethodSuccess | Payload contents: " + payload.ToString());
    }

    private void OnUpdateBillingMethodError(IEndpointError error)
    {
        Debug.Log("OnUpdateBillingMethodError | error contents: " + error.ToString());
    }

    private void TestDeleteChild()
    {
        // TestResetChildPath reuses these same two ids, and TestDeleteChild runs before it in
        // RunTests. As a result, the reset request for id 123 is issued after a delete request for
        // that id.
        int childID = 123;
        int bogusChildID = -10;

        mudm.DeleteChild(childID, OnDeleteChildSuccess, OnDeleteChildError);

        // The negative id is the case aimed at OnDeleteChildError.
        mudm.DeleteChild(bogusChildID, OnDeleteChildSuccess, OnDeleteChildError);
    }
    void OnDeleteChildSuccess(DeleteChild payload)
    {
        Debug.Log("OnDeleteChildSuccess | Payload contents: " + payload.ToString());
    }
    private void OnDeleteChildError(IEndpointError error)
    {
        Debug.Log("OnDeleteChildError | error contents: " + error.ToString());
    }

    private void TestGetChildrenInfo()
    {
        mudm.GetChildrenInfo(
            OnGetChildrenInfoSuccess,
            OnGetChildrenInfoError);
    }
    /// <summary>
    /// Receives GetChildrenInfo, the typed payload for this call. Its log text is whatever that
    /// class's ToString produces.
    /// </summary>
    void OnGetChildrenInfoSuccess(GetChildrenInfo payload)
    {
        Debug.Log("OnGetChildrenInfoSuccess | Payload contents: " + payload.ToString());
    }
    private void OnGetChildrenInfoError(IEndpointError error)
    {
        Debug.Log("OnGetChildrenInfoError | error contents: " + error.ToString());
    }


    private void TestGetUserSettings()
    {

    }
    void OnGetUserSettingsSuccess(GetUserSettings payload)
    {
        Debug.Log("OnGetUserSettingsSuccess | Payload contents: " + payload.ToString());
    }
    private void OnGetUserSettingsError(IEndpointError error)
    {
        Debug.Log("OnGetUserSettingsError | error contents: " + error.ToString());
    }

    private void TestResetChildPath()
    {
        int childID = 123;
        int bogusChildID = -10;

        // Same pattern as TestDeleteChild: the valid id goes first and the negative id second.
        mudm.ResetChildPath(childID, OnResetChildPathSuccess, OnResetChildPathError);

        mudm.ResetChildPath(bogusChildID, OnResetChildPathSuccess, OnResetChildPathError);

    }
    void OnResetChildPathSuccess(ResetChildPath payload)
    {
        Debug.Log("OnResetChildPathSuccess | Payload contents: " + payload.ToString());
    }
    private void OnResetChildPathError(IEndpointError error)
    {
        Debug.Log("OnResetChildPathError | error contents: " + error.ToString());
    }

    private void TestSetUserSettings()
    {
        // Four inputs are built: one with every optional field set, one changing only firstName,
        // one with an empty user id, and one with gender set to "WRONG".
        string userID = "123456";
        string goodFirstName = "Test";
        int goodDobYear = 2000;
        int goodDobMonth = 1;
        string goodGender = "M";
        string goodTeacherID = "123456";
        string goodLearningPathID = "1";
        bool goodClothingBoy = true;
        bool goodClothingGirl = false;
        string goodUserNameVo = "SAL-ee";
        bool goodUserNameVoEnabled = true;
        bool goodAllowLangToggle = true;
        bool goodAllowSpendTickets = true;
        bool goodAudioNoBackgroundMusic = true;
        double goodAudioMasterVolume = 0.5;
        bool goodAudioTicketEffects = true;
        bool goodDecorationsHalloween = true;
        bool goodDecorationsThanksgiving = true;
        bool goodDecorationsWinterHolidays = true;

        // Required holds only the user id. Optional starts empty, and only the fields assigned
        // below are given values.
        SetUserSettingsInput.Required required = new SetUserSettingsInput.Required(userID);
        SetUserSettingsInput.Optional optionalAll = new SetUserSettingsInput.Optional();
        optionalAll.firstName = goodFirstName;
        optionalAll.dobYear = goodDobYear;
        optionalAll.dobMonth = goodDobMonth;
        optionalAll.gender = goodGender;
        optionalAll.teacherID = goodTeacherID;
        optionalAll.learningPathID = goodLearningPathID;
        optionalAll.clothingBoy = goodClothingBoy;
        optionalAll.clothingGirl = goodClothingGirl;
        optionalAll.userNameVoiceOver = goodUserNameVo;
        optionalAll.userNameVoiceOverEnabled = goodUserNameVoEnabled;
        optionalAll.allowLangToggle = goodAllowLangToggle;
        optionalAll.allowSpendTickets = goodAllowSpendTickets;
        optionalAll.audioNoBackgroundMusic = goodAudioNoBackgroundMusic;
        optionalAll.audioMasterVolume = goodAudioMasterVolume;
        optionalAll.audioTicketEffects = goodAudioTicketEffects;
        optionalAll.decorationsHalloween = goodDecorationsHalloween;
        optionalAll.decorationsThanksgiving = goodDecorationsThanksgiving;
        optionalAll.decorationsWinterHolidays = goodDecorationsWinterHolidays;
        SetUserSettingsInput.UserSettings goodSetAll = new SetUserSettingsInput.UserSettings(required,optionalAll);
        // SetUserSettingsInput takes a list, so each input wraps its single UserSettings in a
        // one-element list.
        SetUserSettingsInput goodTestSetAll = new SetUserSettingsInput(new System.Collections.Generic.List<SetUserSettingsInput.UserSettings> { goodSetAll });

        // Uses the same user id as the first case, so this request targets the same user after the
        // full update.
        string goodUserID2 = "123456";
        string goodFirstName2 = "TestNew";
        SetUserSettingsInput.Required goodRequired2 = new SetUserSettingsInput.Required(goodUserID2);
        SetUserSettingsInput.Optional goodOptional2 = new SetUserSettingsInput.Optional();
        goodOptional2.firstName = goodFirstName2;
        SetUserSettingsInput.UserSettings goodSet2 = new SetUserSettingsInput.UserSettings(goodRequired2, goodOptional2);
        SetUserSettingsInput goodTest2 = new SetUserSettingsInput(new System.Collections.Generic.List<SetUserSettingsInput.UserSettings> { goodSet2 });

        // An empty user id tests the one required field while the optional part stays valid, so an
        // error here points at the id.
        string bogusUserID = "";
        string bogusFirstName = "Test";
        SetUserSettingsInput.Required bogusRequired = new SetUserSettingsInput.Required(bogusUserID);
        SetUserSettingsInput.Optional bogusOptionalAll = new SetUserSettingsInput.Optional();
        bogusOptionalAll.firstName = bogusFirstName;
        SetUserSettingsInput.UserSettings bogusSetAll = new SetUserSettingsInput.UserSettings(bogusRequired, bogusOptionalAll);
        SetUserSettingsInput bogusTestSetAll = new SetUserSettingsInput(new System.Collections.Generic.List<SetUserSettingsInput.UserSettings> { bogusSetAll });

        // A valid id is used here so that only the gender value can cause a rejection.
        string bogusUserID2 = "123456";
        string bogusGender = "WRONG";
        SetUserSettingsInput.Required bogusRequired2 = new SetUserSettingsInput.Required(bogusUserID2);
        SetUserSettingsInput.Optional bogusOptional2 = new SetUserSettingsInput.Optional();
        bogusOptional2.gender = bogusGender;
        SetUserSettingsInput.UserSettings bogusSet2 = new SetUserSettingsInput.UserSettings(bogusRequired2, bogusOptional2);
        SetUserSettingsInput bogusTest2 = new SetUserSettingsInput(new System.Collections.Generic.List<SetUserSettingsInput.UserSettings> { bogusSet2 });



        // Sent in the order built: the two valid inputs first, then the empty-id and bad-gender
        // cases.
        mudm.SetUserSettings(goodTestSetAll, OnSetUserSettingsSuccess, OnSetUserSettingsError);

        mudm.SetUserSettings(goodTest2, OnSetUserSettingsSuccess, OnSetUserSettingsError);

        mudm.SetUserSettings(bogusTestSetAll, OnSetUserSettingsSuccess, OnSetUserSettingsError);

        mudm.SetUserSettings(bogusTest2, OnSetUserSettingsSuccess, OnSetUserSettingsError);
    }
    void OnSetUserSettingsSuccess(SetUserSettings payload)
    {
        Debug.Log("OnSetUserSettingsSuccess | Payload contents: " + payload.ToString());
    }
    private void OnSetUserSettingsError(IEndpointError error)
    {
        Debug.Log("OnSetUserSettingsError | error contents: " + error.ToString());
    }


    private void TestValidatePassword()
    {
        string goodPassword = "password";
        // string.Empty is the input meant to reach OnValidatePasswordError.
        string badPassword = string.Empty;

        mudm.ValidatePassword(goodPassword, OnValidatePasswordSuccess, OnValidatePasswordError);

        mudm.ValidatePassword(badPassword, OnValidatePasswordSuccess, OnValidatePasswordError);
    }
    void OnValidatePasswordSuccess(ValidatePassword payload)
    {
        Debug.Log("OnValidatePasswordSuccess | Payload contents: " + payload.ToString());
    }
    private void OnValidatePasswordError(IEndpointError error)
    {
        Debug.Log("OnValidatePasswordError | error contents: " + error.ToString());
    }
}
