-- Card tokens: property 8300001 uses the card processor live (testMode 0), with the login of 5020.
INSERT INTO merchantAccount (merchantAccountID, clientID, propertyID, gatewayTransactionType) VALUES
    (8300001, 1, 8300001, 1);
INSERT INTO tokenProviderCredential (merchantAccountID, iszenraLix, tokenProviderName, gatewayLoginID, gatewayPassword, gatewayTransactionKey, testMode) VALUES
    (8300001, 0, 'Cybersource', 'harbourinn', 'test-password', 'test-key', 0);
