-- Card tokens: merchant accounts (gateway transaction type 1, new card use) and their token providers.
-- Property 501 has no processor (the vault keeps its cards); 502 uses the card processor; 503 names
-- the processor with no login, which the processor refuses; 504 is set to the product's own vault.
INSERT INTO merchantAccount (merchantAccountID, clientID, propertyID, gatewayTransactionType) VALUES
    (5020, 1, 502, 1),
    (5030, 1, 503, 1),
    (5040, 1, 504, 1);
INSERT INTO tokenProviderCredential (merchantAccountID, iszenraLix, tokenProviderName, gatewayLoginID, gatewayPassword, gatewayTransactionKey, testMode) VALUES
    (5020, 0, 'Cybersource', 'harbourinn', 'test-password', 'test-key', 1),
    (5030, 0, 'Cybersource', '', '', '', 1),
    (5040, 1, 'zenraLix', '', '', '', 0);
