-- Folio mends (FolioTests.cs): account 8100001's master folio in aged receivables, with a minibar
-- charge of 100 (due at the end of 2099) of which 60 is paid.

INSERT INTO folio (folioID, reservationID, accountID, folioName, folioDescription, folioTypeID, folioStatusID, isDefault, propertyID) VALUES
    (8100001, NULL, 8100001, 'Account-Master', 'Account-Master', 2, 1, 1, 901);
INSERT INTO folioItem (transactionID, itemID, folioID, isMaster, dateEffective, ledgerAccountID, ledgerAccountName, ledgerAccountTypeID,
                       displayCaption, propertyID, amount, transactionStatusID, dueDate, dateInsert) VALUES
    (8100001, '81000000-0000-0000-0000-000000000001', 8100001, 1, '2026-03-05', 9902, 'Minibar', 1, 'Minibar', 901, 100, 2, '2099-12-31', '2026-03-05');
INSERT INTO folioItemPayment (folioItemPaymentID, folioID, itemID, paidAmount, dateInsert) VALUES
    (8100001, 8100001, '81000000-0000-0000-0000-000000000001', 60, '2026-03-06');
