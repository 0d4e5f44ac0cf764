/*
 * Checks the subscription path through the store on new devices. Buying and checking fail until
 * StandInStore issues a receipt for the product; after that, a check closes the login and the next
 * start signs in without it. A receipt with made-up contents gives an error, and a check made
 * after the store controller is cleared makes the store initialize first.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    const string L = Steps.Login;

    [Fact]
    public void TheStoreAnswersUnpaidUntilItIssuesAReceiptThenTheNextStartChecksItSilently()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Steps.Gallery);
            Assert.Equal("4,99 €", Host.Find(L + "/Main/BuyButton/Price").GetComponent<TMPro.TMP_Text>().text);

            Host.Tap(L + "/Main/BuyButton");
            // Runs frames so the store's purchase answer reaches the feedback label before the
            // label is read.
            StandInPlayer.Run(0.2f);
            Assert.Equal("PaymentDeclined", Steps.Bad);
            Host.Tap(L + "/Main/CheckButton");
            Assert.Equal("No estás suscrito", Steps.Bad);

            StandInStore.IssueReceipt(Scenes.ProductId);
            Host.Tap(L + "/Main/CheckButton");
            Assert.False(Steps.LoginShown);
            Assert.True(PlayerData.SubscribedThroughStore);

            Host.Start();
            Assert.False(Steps.LoginShown);
            Assert.True(PlayerData.LoggedInBefore);
        }
    }

    [Fact]
    public void AReceiptTheStoreDidNotSignGivesAnError()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Steps.Gallery);
            StandInStore.IssueReceipt(Scenes.ProductId, "{\"Store\":\"GooglePlay\",\"TransactionID\":\"forged\"}");
            Host.Tap(L + "/Main/CheckButton");
            Assert.Equal("Error", Steps.Bad);
            Assert.True(Steps.LoginShown);
        }
    }

    [Fact]
    public void ACheckBeforeTheStoreIsReadyWaitsForItsInitialization()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Steps.Gallery);
            StandInStore.IssueReceipt(Scenes.ProductId);
            // Clears the private store controller by reflection, so the check meets a store that
            // is not initialized. The asserts after it show that the check initialized the store
            // and still went through.
            typeof(CustomIAPButtonStoreManager).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(CustomIAPButtonStoreManager.Instance, null);

            Host.Tap(L + "/Main/CheckButton");

            Assert.True(CustomIAPButtonStoreManager.Instance.Initialized);
            Assert.False(Steps.LoginShown);
        }
    }
}
