/*
 * Checks Product's switch and close handling. Enable, Disable and Toggle each publish
 * ProductToggled and store ProductEnabled. Close stores ProductSilenced only when a ProductClosed
 * subscriber sets Silenced on the message. Each test scopes the static Product to a using block
 * around Initiate.
 */
using System;
using System.Collections.Generic;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Utilities;
using Xunit;

namespace TalvaVel.DeskRest.Tests;

public class ProductTests
{
    [Fact]
    public void SwitchingIsPublishedAndKept()
    {
        // Subscribing before Initiate captures the state it publishes, which comes from the
        // enabled preference set here.
        Preferences.Instance.ProductEnabled = true;
        var toggles = new List<bool>();
        Action<ProductToggled> handle = message => toggles.Add(message.Enabled);
        Publisher<ProductToggled>.Subscribe(handle);
        try
        {
            using (Product.Initiate(Preferences.Instance))
            {
                Product.Disable();
                // Each reload shows that the change was written to the stored preferences.
                Preferences.Instance.Reload();
                Assert.False(Preferences.Instance.ProductEnabled);

                Product.Enable();
                Preferences.Instance.Reload();
                Assert.True(Preferences.Instance.ProductEnabled);

                Product.Toggle();
                Assert.False(Product.Enabled);
                Preferences.Instance.Reload();
                Assert.False(Preferences.Instance.ProductEnabled);
            }
        }
        finally
        {
            Publisher<ProductToggled>.Unsubscribe(handle);
        }

        // Traced: Initiate publishes true, Disable false, Enable true, Toggle false.
        Assert.Equal(new[] { true, false, true, false }, toggles);
    }

    [Fact]
    public void ClosingKeepsTheSilenceThatASubscriberSets()
    {
        Preferences.Instance.ProductSilenced = false;
        // The handler writes into the message, so Product must read Silenced back after
        // publishing.
        Action<ProductClosed> silence = message => message.Silenced = true;
        using (Product.Initiate(Preferences.Instance))
        {
            // With no subscriber, closing leaves the stored flag false.
            Product.Close();
            Preferences.Instance.Reload();
            Assert.False(Preferences.Instance.ProductSilenced);

            Publisher<ProductClosed>.Subscribe(silence);
            try
            {
                Product.Close();
            }
            finally
            {
                Publisher<ProductClosed>.Unsubscribe(silence);
            }
            Preferences.Instance.Reload();
            Assert.True(Preferences.Instance.ProductSilenced);
        }
    }
}
