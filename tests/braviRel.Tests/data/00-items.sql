-- Travel-agent and unit-owner items: a user and the ledger accounts the items link to.
INSERT INTO users (userID, loginID) VALUES (7, 'frontdesk');
INSERT INTO ledgerAccount (ledgerAccountID, clientID, propertyID, ledgerAccountName, ledgerAccountTypeID) VALUES
    (9001, 1, 100, 'Agent Commission', 1),
    (9002, 1, 100, 'Agent Tax', 2),
    (9003, 1, 100, 'Owner Repairs', 1);
