-- braviRel's database, for MariaDB (standing in for SQL Server, see stubs/SqlServer).
-- Only the tables and stored procedures that the library's jobs call, in their plainest working
-- form, with the parameter names the C# sends and the column names it reads. A parameter the
-- caller leaves out arrives as NULL. Values are always passed as parameters.
-- Loaded into a fresh database by .ci/run and the README's commands.

SET NAMES utf8mb4;
DELIMITER //

-- ==== Travel-agent and unit-owner items =========================================================

-- The users whose ids the items record as userUpdate.
CREATE TABLE users (
    userID INT NOT NULL PRIMARY KEY,
    loginID VARCHAR(50) NOT NULL
)//

CREATE TABLE travelAgentItemType (
    travelAgentItemTypeID INT NOT NULL PRIMARY KEY,
    travelAgentItemTypeName VARCHAR(50) NOT NULL
)//
INSERT INTO travelAgentItemType VALUES (1, 'Extra'), (2, 'Tax')//

CREATE TABLE travelAgentItem (
    travelAgentItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    propertyID INT NOT NULL,
    travelAgentItemName VARCHAR(100) NOT NULL,
    travelAgentItemDescription VARCHAR(500) NULL,
    travelAgentItemDisplayName VARCHAR(100) NULL,
    travelAgentItemValue DECIMAL(19,4) NOT NULL DEFAULT 0,
    category INT NOT NULL DEFAULT 0,
    travelAgentItemType INT NOT NULL DEFAULT 0,
    groupIndividualItems TINYINT(1) NULL,
    active INT NOT NULL DEFAULT 1,
    isPercent INT NOT NULL DEFAULT 0,
    userUpdate INT NOT NULL DEFAULT 0,
    dateUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)//

CREATE TABLE travelAgentItemLedgerAccount (
    travelAgentItemID INT NOT NULL,
    propertyID INT NOT NULL,
    ledgerAccountID INT NOT NULL
)//


CREATE PROCEDURE get_TravelAgentItemTypes()
BEGIN
    SELECT travelAgentItemTypeID, travelAgentItemTypeName FROM travelAgentItemType ORDER BY travelAgentItemTypeID;
END//

-- status and type -1 list every item of the property.
CREATE PROCEDURE get_travelAgentItem_list(IN propertyID INT, IN status INT, IN type INT)
BEGIN
    SELECT i.travelAgentItemID, i.propertyID, i.travelAgentItemName, i.travelAgentItemDescription, i.travelAgentItemDisplayName,
           i.travelAgentItemValue, i.category, i.travelAgentItemType, t.travelAgentItemTypeName, i.active, i.isPercent
    FROM travelAgentItem i LEFT JOIN travelAgentItemType t ON t.travelAgentItemTypeID = i.travelAgentItemType
    WHERE i.propertyID = propertyID
      AND (status IS NULL OR status = -1 OR i.active = status)
      AND (type IS NULL OR type = -1 OR i.travelAgentItemType = type)
    ORDER BY i.travelAgentItemName;
END//

-- Two result sets: the item, then its ledger accounts.
CREATE PROCEDURE get_travelAgentItem_detail(IN travelAgentItemID INT)
BEGIN
    SELECT i.propertyID, i.travelAgentItemName, i.travelAgentItemDescription, i.travelAgentItemDisplayName, i.travelAgentItemValue,
           i.category, i.travelAgentItemType, i.groupIndividualItems, i.active, i.isPercent,
           i.userUpdate, u.loginID, i.dateUpdate
    FROM travelAgentItem i LEFT JOIN users u ON u.userID = i.userUpdate
    WHERE i.travelAgentItemID = travelAgentItemID;
    SELECT l.ledgerAccountID, a.ledgerAccountName
    FROM travelAgentItemLedgerAccount l JOIN ledgerAccount a ON a.ledgerAccountID = l.ledgerAccountID
    WHERE l.travelAgentItemID = travelAgentItemID
    ORDER BY a.ledgerAccountName;
END//

-- Inserts the item when its ID is -1, else updates it and drops its ledger links (the caller sends
-- the whole list again). Returns the item's ID.
CREATE PROCEDURE save_travelAgentItem(IN travelAgentItemID INT, IN propertyID INT, IN travelAgentItemName VARCHAR(100),
    IN travelAgentItemDescription VARCHAR(500), IN travelAgentItemDisplayName VARCHAR(100), IN travelAgentItemValue DECIMAL(19,4),
    IN category INT, IN travelAgentItemType INT, IN groupIndividualItems TINYINT(1), IN active INT, IN userUpdate INT,
    IN isPercent INT)
BEGIN
    DECLARE itemID INT DEFAULT travelAgentItemID;
    IF itemID IS NULL OR itemID = -1 THEN
        INSERT INTO travelAgentItem (propertyID, travelAgentItemName, travelAgentItemDescription, travelAgentItemDisplayName, travelAgentItemValue,
            category, travelAgentItemType, groupIndividualItems, active, isPercent, userUpdate, dateUpdate)
        VALUES (propertyID, travelAgentItemName, travelAgentItemDescription, travelAgentItemDisplayName, travelAgentItemValue,
            category, travelAgentItemType, groupIndividualItems, active, isPercent, userUpdate, NOW());
        SET itemID = LAST_INSERT_ID();
    ELSE
        UPDATE travelAgentItem i SET i.propertyID = propertyID, i.travelAgentItemName = travelAgentItemName,
            i.travelAgentItemDescription = travelAgentItemDescription, i.travelAgentItemDisplayName = travelAgentItemDisplayName,
            i.travelAgentItemValue = travelAgentItemValue, i.category = category, i.travelAgentItemType = travelAgentItemType,
            i.groupIndividualItems = groupIndividualItems, i.active = active, i.isPercent = isPercent,
            i.userUpdate = userUpdate, i.dateUpdate = NOW()
        WHERE i.travelAgentItemID = itemID;
        DELETE FROM travelAgentItemLedgerAccount WHERE travelAgentItemLedgerAccount.travelAgentItemID = itemID;
    END IF;
    SELECT itemID AS travelAgentItemID;
END//

CREATE PROCEDURE save_travelAgent_ledgerAccounts(IN propertyID INT, IN travelAgentItemID INT, IN ledgeraccountID INT)
BEGIN
    INSERT INTO travelAgentItemLedgerAccount (travelAgentItemID, propertyID, ledgerAccountID)
    VALUES (travelAgentItemID, propertyID, ledgeraccountID);
    SELECT travelAgentItemID;
END//

-- The ledger accounts an item of the given type can post to: those of the property (or of every
-- property of the client when propertyID is -1) whose ledger account type is the item type.
CREATE PROCEDURE get_travelAgentType_ledgerAccounts(IN clientID INT, IN propertyID INT, IN type INT)
BEGIN
    SELECT a.ledgerAccountID, a.ledgerAccountName
    FROM ledgerAccount a
    WHERE (a.propertyID = propertyID OR (propertyID = -1 AND a.clientID = clientID))
      AND a.ledgerAccountTypeID = type
    ORDER BY a.ledgerAccountName;
END//

CREATE PROCEDURE delete_travelAgentItem(IN travelAgentItemID INT)
BEGIN
    DELETE FROM travelAgentItemLedgerAccount WHERE travelAgentItemLedgerAccount.travelAgentItemID = travelAgentItemID;
    DELETE FROM travelAgentItem WHERE travelAgentItem.travelAgentItemID = travelAgentItemID;
END//

CREATE TABLE unitOwnerItemType (
    unitOwnerItemTypeID INT NOT NULL PRIMARY KEY,
    unitOwnerItemTypeName VARCHAR(50) NOT NULL
)//
INSERT INTO unitOwnerItemType VALUES (1, 'Expense'), (2, 'Revenue')//

CREATE TABLE unitOwnerItem (
    unitOwnerItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    propertyID INT NOT NULL,
    unitOwnerItemName VARCHAR(100) NOT NULL,
    unitOwnerItemDescription VARCHAR(500) NULL,
    unitOwnerItemDisplayName VARCHAR(100) NULL,
    unitOwnerItemValue DECIMAL(19,4) NOT NULL DEFAULT 0,
    category INT NOT NULL DEFAULT 0,
    unitOwnerItemType INT NOT NULL DEFAULT 0,
    groupIndividualItems TINYINT(1) NULL,
    active INT NOT NULL DEFAULT 1,
    netOfExpenses TINYINT(1) NULL,
    netExpRank INT NULL,
    includeOtherNetExpenses TINYINT(1) NULL,
    isPercent INT NOT NULL DEFAULT 0,
    userUpdate INT NOT NULL DEFAULT 0,
    dateUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)//

CREATE TABLE unitOwnerItemLedgerAccount (
    unitOwnerItemID INT NOT NULL,
    propertyID INT NOT NULL,
    ledgerAccountID INT NOT NULL
)//


CREATE PROCEDURE get_unitOwnerItemTypes()
BEGIN
    SELECT unitOwnerItemTypeID, unitOwnerItemTypeName FROM unitOwnerItemType ORDER BY unitOwnerItemTypeID;
END//

-- status and type -1 list every item of the property.
CREATE PROCEDURE get_unitOwnerItem_list(IN propertyID INT, IN status INT, IN type INT)
BEGIN
    SELECT i.unitOwnerItemID, i.propertyID, i.unitOwnerItemName, i.unitOwnerItemDescription, i.unitOwnerItemDisplayName,
           i.unitOwnerItemValue, i.category, i.unitOwnerItemType, t.unitOwnerItemTypeName, i.active, i.isPercent
    FROM unitOwnerItem i LEFT JOIN unitOwnerItemType t ON t.unitOwnerItemTypeID = i.unitOwnerItemType
    WHERE i.propertyID = propertyID
      AND (status IS NULL OR status = -1 OR i.active = status)
      AND (type IS NULL OR type = -1 OR i.unitOwnerItemType = type)
    ORDER BY i.unitOwnerItemName;
END//

-- Two result sets: the item, then its ledger accounts.
CREATE PROCEDURE get_unitOwnerItem_detail(IN unitOwnerItemID INT)
BEGIN
    SELECT i.propertyID, i.unitOwnerItemName, i.unitOwnerItemDescription, i.unitOwnerItemDisplayName, i.unitOwnerItemValue,
           i.category, i.unitOwnerItemType, i.groupIndividualItems, i.active, i.netOfExpenses, i.netExpRank, i.includeOtherNetExpenses, i.isPercent,
           i.userUpdate, u.loginID, i.dateUpdate
    FROM unitOwnerItem i LEFT JOIN users u ON u.userID = i.userUpdate
    WHERE i.unitOwnerItemID = unitOwnerItemID;
    SELECT l.ledgerAccountID, a.ledgerAccountName
    FROM unitOwnerItemLedgerAccount l JOIN ledgerAccount a ON a.ledgerAccountID = l.ledgerAccountID
    WHERE l.unitOwnerItemID = unitOwnerItemID
    ORDER BY a.ledgerAccountName;
END//

-- Inserts the item when its ID is -1, else updates it and drops its ledger links (the caller sends
-- the whole list again). Returns the item's ID.
CREATE PROCEDURE save_unitOwnerItem(IN unitOwnerItemID INT, IN propertyID INT, IN unitOwnerItemName VARCHAR(100),
    IN unitOwnerItemDescription VARCHAR(500), IN unitOwnerItemDisplayName VARCHAR(100), IN unitOwnerItemValue DECIMAL(19,4),
    IN category INT, IN unitOwnerItemType INT, IN groupIndividualItems TINYINT(1), IN active INT, IN userUpdate INT,
    IN netOfExpenses TINYINT(1), IN `rank` INT, IN includeOtherNetExpenses TINYINT(1),
    IN isPercent INT)
BEGIN
    DECLARE itemID INT DEFAULT unitOwnerItemID;
    IF itemID IS NULL OR itemID = -1 THEN
        INSERT INTO unitOwnerItem (propertyID, unitOwnerItemName, unitOwnerItemDescription, unitOwnerItemDisplayName, unitOwnerItemValue,
            category, unitOwnerItemType, groupIndividualItems, active, netOfExpenses, netExpRank, includeOtherNetExpenses, isPercent, userUpdate, dateUpdate)
        VALUES (propertyID, unitOwnerItemName, unitOwnerItemDescription, unitOwnerItemDisplayName, unitOwnerItemValue,
            category, unitOwnerItemType, groupIndividualItems, active, netOfExpenses, `rank`, includeOtherNetExpenses, isPercent, userUpdate, NOW());
        SET itemID = LAST_INSERT_ID();
    ELSE
        UPDATE unitOwnerItem i SET i.propertyID = propertyID, i.unitOwnerItemName = unitOwnerItemName,
            i.unitOwnerItemDescription = unitOwnerItemDescription, i.unitOwnerItemDisplayName = unitOwnerItemDisplayName,
            i.unitOwnerItemValue = unitOwnerItemValue, i.category = category, i.unitOwnerItemType = unitOwnerItemType,
            i.groupIndividualItems = groupIndividualItems, i.active = active, i.netOfExpenses = netOfExpenses, i.netExpRank = `rank`, i.includeOtherNetExpenses = includeOtherNetExpenses, i.isPercent = isPercent,
            i.userUpdate = userUpdate, i.dateUpdate = NOW()
        WHERE i.unitOwnerItemID = itemID;
        DELETE FROM unitOwnerItemLedgerAccount WHERE unitOwnerItemLedgerAccount.unitOwnerItemID = itemID;
    END IF;
    SELECT itemID AS unitOwnerItemID;
END//

CREATE PROCEDURE save_unitOwner_ledgerAccounts(IN propertyID INT, IN unitOwnerItemID INT, IN ledgeraccountID INT)
BEGIN
    INSERT INTO unitOwnerItemLedgerAccount (unitOwnerItemID, propertyID, ledgerAccountID)
    VALUES (unitOwnerItemID, propertyID, ledgeraccountID);
    SELECT unitOwnerItemID;
END//

-- The ledger accounts an item of the given type can post to: those of the property (or of every
-- property of the client when propertyID is -1) whose ledger account type is the item type.
CREATE PROCEDURE get_unitOwnerType_ledgerAccounts(IN clientID INT, IN propertyID INT, IN type INT)
BEGIN
    SELECT a.ledgerAccountID, a.ledgerAccountName
    FROM ledgerAccount a
    WHERE (a.propertyID = propertyID OR (propertyID = -1 AND a.clientID = clientID))
      AND a.ledgerAccountTypeID = type
    ORDER BY a.ledgerAccountName;
END//

CREATE PROCEDURE delete_unitOwnerItem(IN unitOwnerItemID INT)
BEGIN
    DELETE FROM unitOwnerItemLedgerAccount WHERE unitOwnerItemLedgerAccount.unitOwnerItemID = unitOwnerItemID;
    DELETE FROM unitOwnerItem WHERE unitOwnerItem.unitOwnerItemID = unitOwnerItemID;
END//

-- ==== Properties, ledger accounts and taxes =====================================================

-- A client's properties (hotels). initialLockDate closes the days before it to new room charges
-- (Utils.getInitialLockDate); NULL leaves every day open.
CREATE TABLE property (
    propertyID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL,
    townID INT NOT NULL DEFAULT -1,
    propertyName VARCHAR(100) NOT NULL,
    initialLockDate DATETIME NULL
) //

-- The accounts that folio items post to (the folio categories), by property; ledgerAccountTypeID
-- says what kind of account it is (1 charge, 2 room charge, 3 payment, 4 tax, 5 transfer, 6/7
-- unit-owner expense/revenue, 8 travel-agent commission, 12 gift certificate). System accounts
-- (Room Charge) are posted by the code and left out of the entry lists unless a caller names them.
CREATE TABLE ledgerAccount (
    ledgerAccountID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    ledgerAccountName VARCHAR(100) NOT NULL,
    ledgerAccountDescription VARCHAR(200) NOT NULL DEFAULT '',
    ledgerAccountTypeID INT NOT NULL,
    isSystem TINYINT(1) NOT NULL DEFAULT 0
)//

-- A property's taxes: each is a tax ledger account (type 4) charged on a charge ledger account,
-- or on every taxable charge when chargeLedgerAccountID is NULL; a percentage or a flat amount.
CREATE TABLE tax (
    taxID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    propertyID INT NOT NULL,
    taxLedgerAccountID INT NOT NULL,
    chargeLedgerAccountID INT NULL,
    taxValue DECIMAL(19,4) NOT NULL,
    isPercent TINYINT(1) NOT NULL DEFAULT 1
) //

-- FolioQueries.FillFolioProperties: the properties a user may post to, by client and town.
CREATE PROCEDURE get_folio_properties(IN clientID INT, IN townID INT, IN userID INT)
BEGIN
    SELECT p.propertyID, p.propertyName
    FROM property p
    WHERE (clientID IS NULL OR clientID = -1 OR p.clientID = clientID)
      AND (townID IS NULL OR townID = -1 OR p.townID = townID)
    ORDER BY p.propertyName;
END //

-- FolioQueries.GetFolioCategories: the ledger accounts of a client at a property; -1 (or NULL)
-- leaves a filter out, and a client of -1 means the property's client. systemLedgerAccount names
-- the one system account to list as well.
CREATE PROCEDURE get_folio_categories(IN clientID INT, IN propertyID INT, IN ledgerAccountID INT,
    IN systemLedgerAccount VARCHAR(100), IN ledgerAccountTypeID INT)
BEGIN
    DECLARE v_clientID INT;
    SET v_clientID = IF(clientID IS NULL OR clientID = -1,
        (SELECT p.clientID FROM property p WHERE p.propertyID = propertyID), clientID);
    SELECT l.ledgerAccountID, l.ledgerAccountTypeID, l.ledgerAccountName, l.ledgerAccountDescription
    FROM ledgerAccount l
    WHERE l.clientID = v_clientID
      AND (propertyID IS NULL OR propertyID = -1 OR l.propertyID = propertyID)
      AND (ledgerAccountID IS NULL OR ledgerAccountID = -1 OR l.ledgerAccountID = ledgerAccountID)
      AND (ledgerAccountTypeID IS NULL OR ledgerAccountTypeID = -1 OR l.ledgerAccountTypeID = ledgerAccountTypeID)
      AND (l.isSystem = 0 OR l.ledgerAccountName = systemLedgerAccount)
    ORDER BY l.ledgerAccountName;
END //

-- TaxCalculation.GetTaxDetails: the property's taxes on a charge ledger account (all of the
-- property's taxes when ledgerAccountID is -1), with their rates.
CREATE PROCEDURE get_tax_details(IN clientID INT, IN propertyID INT, IN ledgerAccountID INT,
    IN systemLedgerAccount VARCHAR(100), IN ledgerAccountTypeID INT)
BEGIN
    SELECT t.taxID, l.ledgerAccountID, l.ledgerAccountTypeID, l.ledgerAccountName,
           l.ledgerAccountDescription, t.taxValue, t.isPercent
    FROM tax t
    JOIN ledgerAccount l ON l.ledgerAccountID = t.taxLedgerAccountID
    WHERE t.propertyID = propertyID
      AND (ledgerAccountID IS NULL OR ledgerAccountID = -1 OR t.chargeLedgerAccountID IS NULL
           OR t.chargeLedgerAccountID = ledgerAccountID)
    ORDER BY t.taxID;
END //

-- FolioQueries.GetFolioRatesTaxes: the captions offered for a room charge (the property's rates)
-- or a tax (the property's taxes).
CREATE PROCEDURE get_folio_rates_taxes(IN propertyID INT, IN ledgerType INT)
BEGIN
    IF ledgerType = 4 THEN
        SELECT t.taxID AS RateTaxID, l.ledgerAccountName AS RateTaxName
        FROM tax t
        JOIN ledgerAccount l ON l.ledgerAccountID = t.taxLedgerAccountID
        WHERE t.propertyID = propertyID
        ORDER BY t.taxID;
    ELSE
        SELECT r.rateID AS RateTaxID, r.rateDisplayName AS RateTaxName
        FROM rate r
        WHERE r.propertyID = propertyID
        ORDER BY r.rateDisplayName;
    END IF;
END //

-- Utils.getInitialLockDate: the property and its lock date (second column).
CREATE PROCEDURE get_initial_lock_date(IN propertyID INT)
BEGIN
    SELECT p.propertyID, COALESCE(p.initialLockDate, CAST('1900-01-01' AS DATETIME)) AS initialLockDate
    FROM property p
    WHERE p.propertyID = propertyID;
END //

-- FolioQueries.GetReservationCategory: the client's "Reservation" ledger account, or -1.
CREATE PROCEDURE get_reservation_category(IN clientID INT)
BEGIN
    SELECT COALESCE((SELECT MIN(l.ledgerAccountID) FROM ledgerAccount l
                     WHERE l.clientID = clientID AND l.ledgerAccountName = 'Reservation'), -1) AS ledgerAccountID;
END //

-- ==== Folios and folio items ===================================================================

-- Item (transaction) statuses shown beside folio items: 1 pending, 2 posted, 3 void.
CREATE TABLE folioItemStatus (
    itemStatusID INT NOT NULL PRIMARY KEY,
    itemStatusName VARCHAR(50) NOT NULL
) //

INSERT INTO folioItemStatus (itemStatusID, itemStatusName) VALUES
    (1, 'Pending'), (2, 'Posted'), (3, 'Void'), (4, 'Sub-transaction') //

-- A reservation's or an account's folios; isDefault = 1 marks the master folio. Payment type
-- columns are the billing information read back with the folio.
CREATE TABLE folio (
    folioID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    reservationID INT NULL,
    accountID INT NULL,
    folioName VARCHAR(100) NOT NULL,
    folioDescription VARCHAR(200) NULL,
    folioTypeID INT NOT NULL DEFAULT 1,
    folioStatusID INT NOT NULL DEFAULT 1,
    isDefault INT NOT NULL DEFAULT 0,
    propertyID INT NULL,
    roomID INT NULL,
    transAccountRefID INT NULL,
    creditLimit DECIMAL(19,4) NOT NULL DEFAULT 0,
    accessLevel INT NULL,
    movieRestrictions INT NULL,
    posPosting TINYINT(1) NULL,
    chargeRoutingOption VARCHAR(20) NULL,
    paymentTypeID INT NULL,
    paymentTypeName VARCHAR(100) NULL,
    paymentReferenceID VARCHAR(50) NULL,
    paymentMethodID INT NULL,
    userUpdate INT NULL,
    dateUpdate DATETIME NULL,
    KEY (reservationID),
    KEY (accountID)
) //

-- Folio items. A master item (isMaster = 1) gets its itemID from the database; its
-- sub-transactions (taxes and the like) carry the master's itemID.
CREATE TABLE folioItem (
    transactionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    itemID CHAR(36) NOT NULL,
    folioID INT NOT NULL,
    isMaster TINYINT(1) NOT NULL,
    parentItemID CHAR(36) NULL,
    ParentPaymentItemID CHAR(36) NULL,
    templateItemID CHAR(36) NULL,
    dateEffective DATETIME NOT NULL,
    ledgerAccountID INT NOT NULL,
    ledgerAccountName VARCHAR(100) NOT NULL DEFAULT '',
    ledgerAccountTypeID INT NOT NULL,
    displayCaption VARCHAR(200) NULL,
    roomID INT NULL,
    roomNumber VARCHAR(20) NULL,
    propertyID INT NULL,
    reservationID INT NULL,
    itemDetail VARCHAR(200) NULL,
    note VARCHAR(500) NULL,
    referenceId INT NULL,
    referenceTypeId INT NULL,
    amount DECIMAL(19,4) NOT NULL,
    transactionStatusID INT NOT NULL,
    isTaxable TINYINT(1) NOT NULL DEFAULT 0,
    isIgnore TINYINT(1) NOT NULL DEFAULT 0,
    isPercent TINYINT(1) NOT NULL DEFAULT 0,
    taxItemValue DECIMAL(19,4) NULL,
    giftCertificateNo INT NULL,
    issuedBy INT NULL,
    issuedTo VARCHAR(100) NULL,
    packageQuantity INT NULL,
    isVAT TINYINT(1) NOT NULL DEFAULT 0,
    derivedRateID INT NULL,
    DoNotRoute TINYINT(1) NOT NULL DEFAULT 0,
    dueDate DATETIME NULL,
    dateAudited DATETIME NULL,
    userAudited INT NULL,
    dateStatement DATETIME NULL,
    dateCommission DATETIME NULL,
    userInsert INT NULL,
    dateInsert DATETIME NOT NULL,
    KEY (folioID),
    KEY (itemID)
) //

-- FolioQueries.getFolios: a reservation's or an account's folios, then their payment types.
CREATE PROCEDURE get_folios(IN reservationID INT, IN accountID INT)
BEGIN
    SELECT f.folioID, f.reservationID, f.accountID, f.folioName, f.folioDescription, f.folioTypeID,
           f.folioStatusID, f.isDefault, f.propertyID, f.roomID, f.transAccountRefID, f.creditLimit,
           f.accessLevel, f.movieRestrictions, f.posPosting, f.chargeRoutingOption
    FROM folio f
    WHERE (reservationID <> -1 AND f.reservationID = reservationID)
       OR (accountID <> -1 AND f.accountID = accountID)
    ORDER BY f.isDefault DESC, f.folioID;
    SELECT f.folioID AS folioid, f.paymentTypeID, f.paymentTypeName, f.paymentReferenceID, f.paymentMethodID
    FROM folio f
    WHERE ((reservationID <> -1 AND f.reservationID = reservationID)
        OR (accountID <> -1 AND f.accountID = accountID))
      AND f.paymentTypeID IS NOT NULL
    ORDER BY f.folioID;
END //

-- FolioQueries.getLineItems: a folio's master items, their sub-transactions (by the master's
-- itemID) and the card data of card payments (the payments area keeps none here yet). With no
-- folio (-1) the items referring to referenceID are read.
CREATE PROCEDURE get_folio_line_items(IN folioID INT, IN referenceID INT, IN isDueOrGuestLedger TINYINT(1))
BEGIN
    SELECT i.itemID, i.transactionID, i.dateEffective, i.ledgerAccountName AS ledgeraccountname,
           i.ledgerAccountID AS ledgeraccountid, i.ledgerAccountTypeID AS ledgeraccounttypeid,
           i.displayCaption, i.roomID, i.roomNumber, i.propertyID, p.propertyName, i.reservationID,
           i.itemDetail, i.note, i.referenceId, i.referenceTypeId, i.amount, i.transactionStatusID,
           i.parentItemID, i.isTaxable, i.isIgnore, i.isPercent, i.taxItemValue, i.giftCertificateNo,
           i.issuedBy, i.issuedTo, i.dateInsert, i.dateAudited, i.userAudited, i.dateStatement,
           i.dateCommission, i.DoNotRoute, i.ParentPaymentItemID, u.loginID AS loginid,
           i.packageQuantity, i.templateItemID, i.isVAT, i.derivedRateID, i.dueDate
    FROM folioItem i
    LEFT JOIN property p ON p.propertyID = i.propertyID
    LEFT JOIN users u ON u.userID = i.userInsert
    WHERE i.isMaster = 1
      AND (i.folioID = folioID OR (folioID = -1 AND i.referenceId = referenceID))
    ORDER BY i.dateEffective, i.transactionID;
    SELECT s.itemID, s.transactionID, s.dateEffective, s.ledgerAccountName, s.ledgerAccountID AS ledgeraccountID,
           s.ledgerAccountTypeID AS ledgeraccounttypeid, s.displayCaption, s.roomID, s.roomNumber,
           s.propertyID, p.propertyName, s.reservationID, s.itemDetail, s.note, s.referenceId,
           s.referenceTypeId, s.amount, s.transactionStatusID, s.parentItemID, s.isTaxable, s.isIgnore,
           s.isPercent, s.taxItemValue, s.giftCertificateNo AS GiftCertificateNo, s.issuedBy AS IssuedBy,
           s.issuedTo AS IssuedTo, s.dateInsert AS DateInsert, s.dateAudited, s.userAudited AS UserAudited,
           u.loginID, s.packageQuantity, s.templateItemID, s.isVAT
    FROM folioItem s
    LEFT JOIN property p ON p.propertyID = s.propertyID
    LEFT JOIN users u ON u.userID = s.userInsert
    WHERE s.isMaster = 0
      AND s.itemID IN (SELECT m.itemID FROM folioItem m
                       WHERE m.isMaster = 1
                         AND (m.folioID = folioID OR (folioID = -1 AND m.referenceId = referenceID)))
    ORDER BY s.transactionID;
    SELECT CAST(NULL AS CHAR(36)) AS itemID, CAST(NULL AS SIGNED) AS paymentID,
           CAST(NULL AS CHAR(50)) AS creditCardNumber, CAST(NULL AS CHAR(100)) AS nameOnCard,
           CAST(NULL AS CHAR(10)) AS expdate, CAST(NULL AS CHAR(100)) AS address1,
           CAST(NULL AS CHAR(100)) AS address2, CAST(NULL AS CHAR(50)) AS city,
           CAST(NULL AS CHAR(50)) AS stateName, CAST(NULL AS CHAR(20)) AS postalCode,
           CAST(NULL AS CHAR(5)) AS isKeyedIn, CAST(NULL AS SIGNED) AS transactionType,
           CAST(NULL AS CHAR(4)) AS ccLast4digits
    FROM DUAL
    WHERE 1 = 0;
END //

-- FolioQueries.SaveFolioDetails: mode 1 inserts the folio and returns its id, or -1 when the
-- reservation or account already has a folio of this name (for this room); mode 2 updates it.
CREATE PROCEDURE save_folio_details(IN folioID INT, IN reservationID INT, IN accountID INT,
    IN folioStatusID INT, IN mode INT, IN roomID VARCHAR(20), IN folioName VARCHAR(100),
    IN folioDescription VARCHAR(200), IN folioTypeID INT, IN isDefault INT, IN propertyID INT,
    IN transAccountRefID INT, IN creditLimit DECIMAL(19,4), IN accessLevel INT,
    IN movieRestrictions INT, IN posPosting TINYINT(1), IN chargeRoutingOption VARCHAR(20),
    IN paymentTypeID INT, IN paymentTypeName VARCHAR(100), IN paymentReferenceID VARCHAR(50),
    IN paymentMethodID INT, IN userUpdate INT)
BEGIN
    DECLARE v_folioID INT DEFAULT -1;
    DECLARE v_reservationID INT;
    DECLARE v_accountID INT;
    DECLARE v_roomID INT;
    SET v_reservationID = NULLIF(reservationID, -1);
    SET v_accountID = NULLIF(accountID, -1);
    SET v_roomID = NULLIF(NULLIF(roomID, ''), '-1');
    IF mode = 1 THEN
        IF NOT EXISTS (SELECT 1 FROM folio f
                       WHERE f.folioName = folioName
                         AND f.reservationID <=> v_reservationID
                         AND f.accountID <=> v_accountID
                         AND f.roomID <=> v_roomID) THEN
            INSERT INTO folio (reservationID, accountID, folioName, folioDescription, folioTypeID,
                folioStatusID, isDefault, propertyID, roomID, transAccountRefID, creditLimit, accessLevel,
                movieRestrictions, posPosting, chargeRoutingOption, paymentTypeID, paymentTypeName,
                paymentReferenceID, paymentMethodID, userUpdate, dateUpdate)
            VALUES (v_reservationID, v_accountID, folioName, folioDescription, COALESCE(folioTypeID, 1),
                COALESCE(folioStatusID, 1), COALESCE(isDefault, 0), NULLIF(propertyID, -1), v_roomID,
                NULLIF(transAccountRefID, -1), COALESCE(creditLimit, 0), accessLevel, movieRestrictions,
                posPosting, chargeRoutingOption, paymentTypeID, paymentTypeName, paymentReferenceID,
                paymentMethodID, userUpdate, NOW());
            SET v_folioID = LAST_INSERT_ID();
        END IF;
    ELSE
        UPDATE folio f
        SET f.folioName = folioName, f.folioDescription = folioDescription,
            f.folioTypeID = COALESCE(folioTypeID, f.folioTypeID), f.folioStatusID = COALESCE(folioStatusID, f.folioStatusID),
            f.propertyID = NULLIF(propertyID, -1), f.roomID = v_roomID, f.transAccountRefID = NULLIF(transAccountRefID, -1),
            f.creditLimit = COALESCE(creditLimit, 0), f.accessLevel = accessLevel,
            f.movieRestrictions = movieRestrictions, f.posPosting = posPosting,
            f.chargeRoutingOption = chargeRoutingOption, f.paymentTypeID = paymentTypeID,
            f.paymentTypeName = paymentTypeName, f.paymentReferenceID = paymentReferenceID,
            f.paymentMethodID = paymentMethodID, f.userUpdate = userUpdate, f.dateUpdate = NOW()
        WHERE f.folioID = folioID;
        SET v_folioID = folioID;
    END IF;
    SELECT v_folioID AS folioID;
END //

-- FolioClass.SaveFolioItem: a transactionID of -1 inserts the item (a master gets a new itemID,
-- a sub-transaction keeps its master's), any other updates it; returns the transactionID.
CREATE PROCEDURE save_folio_item(IN transactionID INT, IN itemID CHAR(36), IN folioID INT,
    IN isMaster TINYINT(1), IN parentItemID CHAR(36), IN ParentPaymentItemID CHAR(36),
    IN templateItemID CHAR(36), IN dateEffective DATETIME, IN ledgerAccountID INT,
    IN ledgerAccountName VARCHAR(100), IN ledgerAccountTypeID INT, IN displayCaption VARCHAR(200),
    IN roomID INT, IN roomNumber VARCHAR(20), IN propertyID INT, IN reservationID INT,
    IN itemDetail VARCHAR(200), IN note VARCHAR(500), IN referenceId INT, IN referenceTypeId INT,
    IN amount DECIMAL(19,4), IN transactionStatusID INT, IN isTaxable TINYINT(1), IN isIgnore TINYINT(1),
    IN isPercent TINYINT(1), IN taxItemValue DECIMAL(19,4), IN giftCertificateNo INT, IN issuedBy INT,
    IN issuedTo VARCHAR(100), IN packageQuantity INT, IN isVAT TINYINT(1), IN derivedRateID INT,
    IN DoNotRoute TINYINT(1), IN dueDate DATETIME, IN dateAudited DATETIME, IN userAudited INT,
    IN dateStatement DATETIME, IN dateCommission DATETIME, IN userID INT)
BEGIN
    DECLARE v_transactionID INT;
    IF transactionID IS NULL OR transactionID = -1 THEN
        INSERT INTO folioItem (itemID, folioID, isMaster, parentItemID, ParentPaymentItemID,
            templateItemID, dateEffective, ledgerAccountID, ledgerAccountName, ledgerAccountTypeID,
            displayCaption, roomID, roomNumber, propertyID, reservationID, itemDetail, note,
            referenceId, referenceTypeId, amount, transactionStatusID, isTaxable, isIgnore, isPercent,
            taxItemValue, giftCertificateNo, issuedBy, issuedTo, packageQuantity, isVAT, derivedRateID,
            DoNotRoute, dueDate, dateAudited, userAudited, dateStatement, dateCommission, userInsert,
            dateInsert)
        VALUES (IF(isMaster = 1, UUID(), itemID), folioID, isMaster, parentItemID, ParentPaymentItemID,
            templateItemID, dateEffective, ledgerAccountID, COALESCE(ledgerAccountName, ''), ledgerAccountTypeID,
            displayCaption, roomID, roomNumber, propertyID, reservationID, itemDetail, note,
            referenceId, referenceTypeId, amount, transactionStatusID, COALESCE(isTaxable, 0),
            COALESCE(isIgnore, 0), COALESCE(isPercent, 0), taxItemValue, giftCertificateNo, issuedBy,
            issuedTo, packageQuantity, COALESCE(isVAT, 0), derivedRateID, COALESCE(DoNotRoute, 0), dueDate,
            dateAudited, userAudited, dateStatement, dateCommission, userID, NOW());
        SET v_transactionID = LAST_INSERT_ID();
    ELSE
        UPDATE folioItem i
        SET i.itemID = itemID, i.folioID = folioID, i.parentItemID = parentItemID,
            i.ParentPaymentItemID = ParentPaymentItemID, i.dateEffective = dateEffective,
            i.ledgerAccountID = ledgerAccountID, i.ledgerAccountName = COALESCE(ledgerAccountName, ''),
            i.ledgerAccountTypeID = ledgerAccountTypeID, i.displayCaption = displayCaption,
            i.roomID = roomID, i.roomNumber = roomNumber, i.propertyID = propertyID,
            i.itemDetail = itemDetail, i.note = note, i.referenceId = referenceId,
            i.referenceTypeId = referenceTypeId, i.amount = amount,
            i.transactionStatusID = transactionStatusID, i.isIgnore = COALESCE(isIgnore, 0),
            i.packageQuantity = packageQuantity, i.DoNotRoute = COALESCE(DoNotRoute, 0),
            i.dueDate = dueDate, i.dateAudited = dateAudited, i.userAudited = userAudited,
            i.dateStatement = dateStatement, i.dateCommission = dateCommission
        WHERE i.transactionID = transactionID;
        SET v_transactionID = transactionID;
    END IF;
    SELECT v_transactionID AS transactionID;
END //

-- FolioClass.getParentID: the itemID the database gave a transaction.
CREATE PROCEDURE get_folio_item_id(IN transactionID INT)
BEGIN
    SELECT i.itemID FROM folioItem i WHERE i.transactionID = transactionID;
END //

-- FolioQueries.getFolioDetails: the account a folio belongs to.
CREATE PROCEDURE get_folio_account(IN folioID INT)
BEGIN
    SELECT COALESCE(f.accountID, -1) AS accountID FROM folio f WHERE f.folioID = folioID;
END //

-- FolioQueries.getFolioIDForAccount: the master folio of a reservation or an account, or -1.
CREATE PROCEDURE get_master_folio_id(IN reservationID INT, IN accountID INT)
BEGIN
    SELECT COALESCE((SELECT MIN(f.folioID) FROM folio f
                     WHERE f.isDefault = 1
                       AND ((reservationID <> -1 AND f.reservationID = reservationID)
                         OR (accountID <> -1 AND f.accountID = accountID))), -1) AS folioID;
END //

-- FolioQueries.getItemStatusTypesDS.
CREATE PROCEDURE get_item_status_types()
BEGIN
    SELECT s.itemStatusID, s.itemStatusName FROM folioItemStatus s ORDER BY s.itemStatusID;
END //

-- GiftCertificate.getNewGiftCertificateNumber: one above the client's highest number.
CREATE PROCEDURE get_new_gift_certificate_number(IN clientID INT)
BEGIN
    SELECT COALESCE(MAX(i.giftCertificateNo), 0) + 1 AS giftCertificateNo
    FROM folioItem i
    JOIN property p ON p.propertyID = i.propertyID
    WHERE p.clientID = clientID;
END //

-- FolioQueries.SynchronizeTemplateItemsForAdvancedGroups: copies the block's template items for
-- the reservation's room (the unassigned room's when the assigned room has none) dated within
-- the stay into the reservation's master folio, once each, with their sub-transactions.
CREATE PROCEDURE synchronize_template_items_for_advanced_groups(IN clientID INT, IN propertyID INT,
    IN blockID INT, IN assignedRoomID INT, IN unAssignedRoomID INT, IN reservationID INT,
    IN startDate DATETIME, IN endDate DATETIME, IN userID INT, IN isTaxExempt TINYINT(1))
BEGIN
    DECLARE v_source INT;
    DECLARE v_target INT;
    SET v_source = COALESCE(
        (SELECT MIN(f.folioID) FROM folio f WHERE f.accountID = blockID AND f.roomID = assignedRoomID),
        (SELECT MIN(f.folioID) FROM folio f WHERE f.accountID = blockID AND f.roomID = unAssignedRoomID));
    SET v_target = (SELECT MIN(f.folioID) FROM folio f WHERE f.reservationID = reservationID AND f.isDefault = 1);
    IF v_source IS NOT NULL AND v_target IS NOT NULL THEN
        INSERT INTO folioItem (itemID, folioID, isMaster, templateItemID, dateEffective, ledgerAccountID,
            ledgerAccountName, ledgerAccountTypeID, displayCaption, roomID, roomNumber, propertyID,
            reservationID, itemDetail, note, referenceId, referenceTypeId, amount, transactionStatusID,
            isTaxable, isIgnore, isPercent, taxItemValue, packageQuantity, isVAT, derivedRateID,
            userInsert, dateInsert)
        SELECT UUID(), v_target, 1, t.itemID, t.dateEffective, t.ledgerAccountID, t.ledgerAccountName,
            t.ledgerAccountTypeID, t.displayCaption, assignedRoomID, t.roomNumber, t.propertyID,
            reservationID, t.itemDetail, t.note, t.referenceId, t.referenceTypeId, t.amount,
            t.transactionStatusID, IF(isTaxExempt = 1, 0, t.isTaxable), t.isIgnore, t.isPercent,
            t.taxItemValue, t.packageQuantity, t.isVAT, t.derivedRateID, userID, NOW()
        FROM folioItem t
        WHERE t.folioID = v_source AND t.isMaster = 1 AND t.transactionStatusID <> 3
          AND t.dateEffective >= startDate AND t.dateEffective < endDate
          AND NOT EXISTS (SELECT 1 FROM folioItem c WHERE c.folioID = v_target AND c.templateItemID = t.itemID);
        INSERT INTO folioItem (itemID, folioID, isMaster, dateEffective, ledgerAccountID, ledgerAccountName,
            ledgerAccountTypeID, displayCaption, roomID, roomNumber, propertyID, reservationID, itemDetail,
            note, referenceId, referenceTypeId, amount, transactionStatusID, isTaxable, isIgnore, isPercent,
            taxItemValue, isVAT, userInsert, dateInsert)
        SELECT m.itemID, v_target, 0, s.dateEffective, s.ledgerAccountID, s.ledgerAccountName,
            s.ledgerAccountTypeID, s.displayCaption, assignedRoomID, s.roomNumber, s.propertyID, reservationID,
            s.itemDetail, s.note, s.referenceId, s.referenceTypeId, s.amount, s.transactionStatusID,
            s.isTaxable, s.isIgnore, s.isPercent, s.taxItemValue, s.isVAT, userID, NOW()
        FROM folioItem s
        JOIN folioItem m ON m.folioID = v_target AND m.isMaster = 1 AND m.templateItemID = s.itemID
        WHERE s.folioID = v_source AND s.isMaster = 0
          AND (COALESCE(isTaxExempt, 0) <> 1 OR s.ledgerAccountTypeID <> 4)
          AND NOT EXISTS (SELECT 1 FROM folioItem c WHERE c.folioID = v_target AND c.isMaster = 0
                                                        AND c.itemID = m.itemID);
    END IF;
END //

-- FolioQueries.SynchronizeTemplateItems: the template account's new master items (comma-separated
-- item ids) are copied, with their sub-transactions, into the master folio of each reservation
-- picked up from that account (reservation.blockID = the template's accountID, isPickedRes = 1),
-- once each, when dated within the stay; the copies of its voided items are voided.
CREATE PROCEDURE synchronize_template_items(IN newItemIDs TEXT, IN voidedItemIDs TEXT,
    IN isCopyNewFolioItemToPickedReservation TINYINT(1))
BEGIN
    IF COALESCE(isCopyNewFolioItemToPickedReservation, 0) = 1 THEN
        INSERT INTO folioItem (itemID, folioID, isMaster, templateItemID, dateEffective, ledgerAccountID,
            ledgerAccountName, ledgerAccountTypeID, displayCaption, roomID, roomNumber, propertyID,
            reservationID, itemDetail, note, referenceId, referenceTypeId, amount, transactionStatusID,
            isTaxable, isIgnore, isPercent, taxItemValue, packageQuantity, isVAT, derivedRateID,
            userInsert, dateInsert)
        SELECT UUID(), rf.folioID, 1, t.itemID, t.dateEffective, t.ledgerAccountID, t.ledgerAccountName,
            t.ledgerAccountTypeID, t.displayCaption, t.roomID, t.roomNumber, t.propertyID,
            r.reservationID, t.itemDetail, t.note, t.referenceId, t.referenceTypeId, t.amount,
            t.transactionStatusID, t.isTaxable, t.isIgnore, t.isPercent, t.taxItemValue,
            t.packageQuantity, t.isVAT, t.derivedRateID, t.userInsert, NOW()
        FROM folioItem t
        JOIN folio tf ON tf.folioID = t.folioID
        JOIN reservation r ON r.blockID = tf.accountID AND r.isPickedRes = 1
        JOIN folio rf ON rf.folioID = (SELECT MIN(f.folioID) FROM folio f
                                       WHERE f.reservationID = r.reservationID AND f.isDefault = 1)
        WHERE t.isMaster = 1 AND FIND_IN_SET(t.itemID, newItemIDs) > 0
          AND DATE(t.dateEffective) >= DATE(r.dateStart) AND DATE(t.dateEffective) < DATE(r.dateEnd)
          AND NOT EXISTS (SELECT 1 FROM folioItem c WHERE c.folioID = rf.folioID AND c.templateItemID = t.itemID);
        INSERT INTO folioItem (itemID, folioID, isMaster, dateEffective, ledgerAccountID, ledgerAccountName,
            ledgerAccountTypeID, displayCaption, roomID, roomNumber, propertyID, reservationID, itemDetail,
            note, referenceId, referenceTypeId, amount, transactionStatusID, isTaxable, isIgnore, isPercent,
            taxItemValue, isVAT, userInsert, dateInsert)
        SELECT m.itemID, m.folioID, 0, s.dateEffective, s.ledgerAccountID, s.ledgerAccountName,
            s.ledgerAccountTypeID, s.displayCaption, s.roomID, s.roomNumber, s.propertyID, m.reservationID,
            s.itemDetail, s.note, s.referenceId, s.referenceTypeId, s.amount, s.transactionStatusID,
            s.isTaxable, s.isIgnore, s.isPercent, s.taxItemValue, s.isVAT, s.userInsert, NOW()
        FROM folioItem s
        JOIN folioItem m ON m.isMaster = 1 AND m.templateItemID = s.itemID
        WHERE s.isMaster = 0 AND FIND_IN_SET(s.itemID, newItemIDs) > 0
          AND NOT EXISTS (SELECT 1 FROM folioItem c WHERE c.isMaster = 0 AND c.itemID = m.itemID);
    END IF;
    UPDATE folioItem c
    JOIN folioItem m ON m.itemID = c.itemID AND m.isMaster = 1
    SET c.transactionStatusID = 3
    WHERE FIND_IN_SET(m.templateItemID, voidedItemIDs) > 0;
END //

-- ==== Payments, transfers, voids and authorisations =============================================

-- Aged receivables: how much of a charge (itemID) a payment (paymentItemID; none for an advance
-- deposit) paid. A voided allocation is kept with isVoid = 1 and no longer counts.
CREATE TABLE folioItemPayment (
    folioItemPaymentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    folioID INT NOT NULL,
    itemID CHAR(36) NOT NULL,
    paymentItemID CHAR(36) NULL,
    paidAmount DECIMAL(19,4) NOT NULL,
    isAdvanceDeposit TINYINT(1) NOT NULL DEFAULT 0,
    isAdvanceUtilised TINYINT(1) NOT NULL DEFAULT 0,
    isVoid TINYINT(1) NOT NULL DEFAULT 0,
    userInsert INT NULL,
    dateInsert DATETIME NOT NULL,
    dateVoid DATETIME NULL,
    KEY (folioID),
    KEY (itemID),
    KEY (paymentItemID)
) //

-- Card authorisations held for a folio, each for a folio item (its itemID); statusID 1 is
-- authorised, 2 cancelled. Cancelling only changes the status here: nothing is sent to the
-- card processor.
CREATE TABLE cardAuthorisation (
    authorisationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    folioID INT NOT NULL,
    itemID CHAR(36) NOT NULL,
    propertyID INT NULL,
    authType INT NOT NULL DEFAULT 1,
    amount DECIMAL(19,4) NOT NULL DEFAULT 0,
    statusID INT NOT NULL DEFAULT 1,
    dateAuthorised DATETIME NOT NULL,
    dateCancelled DATETIME NULL,
    KEY (folioID)
) //

-- The ways a folio can be paid: a payment ledger account of the client (at a property, or at
-- all of them when NULL), or the direct bill of an account (accountID, for a room when roomID is
-- set); paymentReferenceID is what the payment refers to (the account billed).
CREATE TABLE paymentMethod (
    paymentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    clientID INT NOT NULL,
    propertyID INT NULL,
    accountID INT NULL,
    roomID INT NULL,
    ledgerAccountID INT NOT NULL,
    paymentReferenceID VARCHAR(50) NULL
) //

-- FolioItemPayment.GetPaymentDetails: each live charge of the folio with its total (with its
-- sub-transactions), the amount its live allocations paid and the balance left.
CREATE PROCEDURE get_folio_item_payments(IN folioID INT)
BEGIN
    SELECT m.folioID AS FolioID, m.itemID AS ItemID, t.totalAmount AS TotalAmount,
           COALESCE(p.paidAmount, 0) AS PaidAmount, t.totalAmount - COALESCE(p.paidAmount, 0) AS OpeningBalance
    FROM folioItem m
    JOIN (SELECT i.itemID, SUM(i.amount) AS totalAmount
          FROM folioItem i
          WHERE i.folioID = folioID AND i.transactionStatusID NOT IN (3, 9)
          GROUP BY i.itemID) t ON t.itemID = m.itemID
    LEFT JOIN (SELECT a.itemID, SUM(a.paidAmount) AS paidAmount
               FROM folioItemPayment a
               WHERE a.isVoid = 0
               GROUP BY a.itemID) p ON p.itemID = m.itemID
    WHERE m.folioID = folioID AND m.isMaster = 1 AND m.ledgerAccountTypeID <> 3
      AND m.transactionStatusID NOT IN (3, 9)
    ORDER BY m.dateEffective, m.transactionID;
END //

-- FolioItemPayment.getVoidItemId: the live item (at the property; any with -1) that names the
-- item as its parent, as the other side of a transfer does, or the empty Guid.
CREATE PROCEDURE get_void_item_id(IN itemID CHAR(36), IN propertyID INT)
BEGIN
    SELECT COALESCE((SELECT MIN(i.itemID) FROM folioItem i
                     WHERE i.isMaster = 1 AND i.parentItemID = itemID AND i.transactionStatusID <> 3
                       AND (propertyID IS NULL OR propertyID = -1 OR i.propertyID = propertyID)),
                    '00000000-0000-0000-0000-000000000000') AS itemID;
END //

-- FolioItemPayment.InsertPaymentDetailsXMl: stores the allocations of the XML that
-- FolioClass.InsertPaymentDetails writes (<FolioPaymentItems><FolioPaymentItem> with FolioID,
-- itemID, paymentItemID, paidamount, userInsert, IsAdvanceDeposit, IsVoid); an empty Guid is no
-- payment item.
CREATE PROCEDURE insert_folio_item_payments(IN paymentsXml LONGTEXT, IN isItemAdvanceUtilised TINYINT(1))
BEGIN
    DECLARE v_count INT;
    DECLARE v_i INT DEFAULT 1;
    SET v_count = ExtractValue(paymentsXml, 'count(/FolioPaymentItems/FolioPaymentItem)');
    WHILE v_i <= v_count DO
        INSERT INTO folioItemPayment (folioID, itemID, paymentItemID, paidAmount, isAdvanceDeposit,
            isAdvanceUtilised, isVoid, userInsert, dateInsert)
        VALUES (ExtractValue(paymentsXml, '/FolioPaymentItems/FolioPaymentItem[$v_i]/FolioID'),
            ExtractValue(paymentsXml, '/FolioPaymentItems/FolioPaymentItem[$v_i]/itemID'),
            NULLIF(NULLIF(ExtractValue(paymentsXml, '/FolioPaymentItems/FolioPaymentItem[$v_i]/paymentItemID'), ''),
                   '00000000-0000-0000-0000-000000000000'),
            ExtractValue(paymentsXml, '/FolioPaymentItems/FolioPaymentItem[$v_i]/paidamount'),
            COALESCE(NULLIF(ExtractValue(paymentsXml, '/FolioPaymentItems/FolioPaymentItem[$v_i]/IsAdvanceDeposit'), ''), 0),
            COALESCE(isItemAdvanceUtilised, 0),
            COALESCE(NULLIF(ExtractValue(paymentsXml, '/FolioPaymentItems/FolioPaymentItem[$v_i]/IsVoid'), ''), 0),
            NULLIF(ExtractValue(paymentsXml, '/FolioPaymentItems/FolioPaymentItem[$v_i]/userInsert'), ''),
            NOW());
        SET v_i = v_i + 1;
    END WHILE;
END //

-- FolioItemPayment.VoidFolioItemAdvanceDepositPayment: voids the live allocations of a charge, or
-- of a payment (isPayment).
CREATE PROCEDURE void_folio_item_payments(IN itemID CHAR(36), IN isPayment TINYINT(1))
BEGIN
    UPDATE folioItemPayment a
    SET a.isVoid = 1, a.dateVoid = NOW()
    WHERE a.isVoid = 0
      AND ((isPayment = 1 AND a.paymentItemID = itemID) OR (COALESCE(isPayment, 0) = 0 AND a.itemID = itemID));
END //

-- FolioItemPayment.VoidFolioRoutingItemAdvanceDepositPayment: as void_folio_item_payments, for
-- the allocations of the routed item held on the folio it was routed from or to.
CREATE PROCEDURE void_folio_routing_item_payments(IN itemID CHAR(36), IN fromFolioID INT, IN toFolioID INT,
    IN isPayment TINYINT(1))
BEGIN
    UPDATE folioItemPayment a
    SET a.isVoid = 1, a.dateVoid = NOW()
    WHERE a.isVoid = 0 AND a.folioID IN (fromFolioID, toFolioID)
      AND ((isPayment = 1 AND a.paymentItemID = itemID) OR (COALESCE(isPayment, 0) = 0 AND a.itemID = itemID));
END //

-- FolioItemPayment.VoidFolioItemPost_Realization: voids every live allocation of the item, as
-- charge or as payment.
CREATE PROCEDURE void_folio_item_post_realization(IN itemID CHAR(36))
BEGIN
    UPDATE folioItemPayment a
    SET a.isVoid = 1, a.dateVoid = NOW()
    WHERE a.isVoid = 0 AND (a.itemID = itemID OR a.paymentItemID = itemID);
END //

-- PaymentGateways.getAuthList: the folio's card authorisations still held, of one type (any
-- with -1).
CREATE PROCEDURE get_auth_list(IN folioID INT, IN authType INT)
BEGIN
    SELECT a.authorisationID, a.itemID AS ItemId, a.authType, a.amount, a.dateAuthorised
    FROM cardAuthorisation a
    WHERE a.folioID = folioID AND a.statusID = 1
      AND (authType IS NULL OR authType = -1 OR a.authType = authType)
    ORDER BY a.authorisationID;
END //

-- Payment.CancelAuthorizeTransaction: marks the folio item's authorisation cancelled, on the
-- date given (now when NULL).
CREATE PROCEDURE cancel_card_authorisation(IN folioID INT, IN itemID CHAR(36), IN propertyID INT,
    IN dateEffective DATETIME)
BEGIN
    UPDATE cardAuthorisation a
    SET a.statusID = 2, a.dateCancelled = COALESCE(dateEffective, NOW())
    WHERE a.folioID = folioID AND a.itemID = itemID AND a.statusID = 1
      AND (propertyID IS NULL OR propertyID = -1 OR a.propertyID IS NULL OR a.propertyID = propertyID);
END //

-- FolioClass.FolioPaymentMethods: the client's payment methods at the property (any with -1) and
-- the direct bills of the two accounts given (none with -1).
CREATE PROCEDURE get_folio_payment_methods(IN clientID INT, IN propertyID INT, IN reservationID INT,
    IN accountID INT, IN accountID2 INT, IN folioID INT)
BEGIN
    SELECT m.paymentID, m.ledgerAccountID AS ledgerAccountId, l.ledgerAccountName AS originalLedgerAccountName,
           l.ledgerAccountDescription, m.roomID AS roomid, m.paymentReferenceID
    FROM paymentMethod m
    JOIN ledgerAccount l ON l.ledgerAccountID = m.ledgerAccountID
    WHERE (clientID IS NULL OR clientID = -1 OR m.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR m.propertyID IS NULL OR m.propertyID = propertyID)
      AND (m.accountID IS NULL OR m.accountID = accountID OR m.accountID = accountID2)
    ORDER BY m.paymentID;
END //

-- ==== Room charges, packages and lock dates ====================================================

-- The components of a package (rate.packageID): what a stay on the rate posts beside its room
-- charge, each to its ledger account, at its price for one interval of the rate (the rate's
-- componentAmount is their sum). chargeBasis: 1 once for the room, 2 for each adult, 3 for each
-- child.
CREATE TABLE packageComponent (
    packageComponentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    packageID INT NOT NULL,
    ledgerAccountID INT NOT NULL,
    componentName VARCHAR(100) NOT NULL,
    amount DECIMAL(12,2) NOT NULL,
    chargeBasis INT NOT NULL DEFAULT 1
)//

-- FolioQueries.getPackageComponents: the package's components with their ledger accounts, priced
-- for the party.
CREATE PROCEDURE get_package_components(IN packageID INT, IN adults INT, IN children INT)
BEGIN
    SELECT c.packageComponentID, c.componentName, l.ledgerAccountID, l.ledgerAccountName, l.ledgerAccountTypeID,
           CAST(c.amount * CASE c.chargeBasis WHEN 2 THEN COALESCE(adults, 0) WHEN 3 THEN COALESCE(children, 0) ELSE 1 END
                AS DECIMAL(12,2)) AS amount
    FROM packageComponent c
    JOIN ledgerAccount l ON l.ledgerAccountID = c.ledgerAccountID
    WHERE c.packageID = packageID
    ORDER BY c.packageComponentID;
END//

-- ReservationQueries.getRatePlanList: the rate plan asked for (every one for -1 or NULL) of the
-- client, shared plans (client -1) included.
CREATE PROCEDURE get_rateplan_list(IN ratePlanID INT, IN clientID INT)
BEGIN
    SELECT rp.ratePlanID, rp.ratePlanDesc, rp.clientID
    FROM ratePlan rp
    WHERE (ratePlanID IS NULL OR ratePlanID = -1 OR rp.ratePlanID = ratePlanID)
      AND (clientID IS NULL OR clientID = -1 OR rp.clientID = clientID OR rp.clientID = -1)
    ORDER BY rp.ratePlanID;
END//

-- ==== Reservations, rooms and accounts =========================================================

-- The property row that reservations, rooms and `property` read. The folio section owns the
-- properties table; these statements only make sure it and the columns read here exist.
CREATE TABLE IF NOT EXISTS property (
    propertyID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL,
    propertyName VARCHAR(100) NOT NULL
)//
ALTER TABLE property ADD COLUMN IF NOT EXISTS assignRoomsAutomatic TINYINT(1) NULL//

CREATE TABLE roomClass (
    roomClassID INT NOT NULL PRIMARY KEY,
    propertyID INT NOT NULL,
    roomClassName VARCHAR(100) NOT NULL
)//

-- isDirty is the housekeeping flag a room move sets (setRoomStatusDirty).
CREATE TABLE room (
    roomID INT NOT NULL PRIMARY KEY,
    propertyID INT NOT NULL,
    roomClassID INT NOT NULL,
    roomNumber VARCHAR(20) NOT NULL,
    roomSetId INT NOT NULL DEFAULT -1,
    isDirty TINYINT(1) NOT NULL DEFAULT 0,
    userUpdate INT NULL,
    dateUpdate DATETIME NULL
)//

CREATE TABLE billingType (
    billingTypeID INT NOT NULL PRIMARY KEY,
    billingTypeName VARCHAR(50) NOT NULL
)//

CREATE TABLE marketSegment (
    marketSegmentID INT NOT NULL PRIMARY KEY,
    marketSegmentName VARCHAR(50) NOT NULL
)//

CREATE TABLE referral (
    referralID INT NOT NULL PRIMARY KEY,
    referralName VARCHAR(50) NOT NULL
)//

CREATE TABLE parkingLot (
    parkingLotID INT NOT NULL PRIMARY KEY,
    parkinglotName VARCHAR(50) NOT NULL
)//

-- The status a new reservation from a source gets at a property (getDefaultStatusValue).
CREATE TABLE sourceDefaultStatus (
    sourceID INT NOT NULL,
    propertyID INT NOT NULL,
    statusID INT NOT NULL,
    PRIMARY KEY (sourceID, propertyID)
)//

-- Guest, company, travel-agent, house and group profiles; accountType is the code the C# compares
-- as text ("1" company, "2" corporate, "4" individual, "5" travel agent, "6" house, "7" group).
CREATE TABLE account (
    accountID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    clientID INT NOT NULL,
    accountType INT NOT NULL,
    accountName VARCHAR(100) NULL,
    accountFirstName VARCHAR(100) NULL,
    accountLastName VARCHAR(100) NULL,
    salutation VARCHAR(20) NULL,
    accountPaymentTypeID INT NOT NULL DEFAULT 0,
    billingTypeID INT NULL,
    billingAccountNumber VARCHAR(50) NULL,
    dateExpiration VARCHAR(10) NULL,
    cclast4digits VARCHAR(4) NULL,
    billingNotes VARCHAR(500) NULL,
    taxExempt TINYINT(1) NOT NULL DEFAULT 0,
    taxExemptID VARCHAR(50) NULL,
    specialInstructions VARCHAR(1000) NULL,
    useMailingInfo TINYINT(1) NOT NULL DEFAULT 1,
    copyMailingToReservation TINYINT(1) NOT NULL DEFAULT 1,
    copyBillingToReservation TINYINT(1) NOT NULL DEFAULT 1,
    marketSegmentValue INT NULL,
    referralsValue INT NULL
)//

-- contactTypeID 1 is the mailing contact, 2 the billing contact (of accounts and reservations).
CREATE TABLE accountContact (
    accountID INT NOT NULL,
    contactTypeID INT NOT NULL,
    salutation VARCHAR(20) NULL,
    contactFirstName VARCHAR(100) NULL,
    contactLastName VARCHAR(100) NULL,
    phoneCountryCode VARCHAR(10) NULL,
    phoneNumber VARCHAR(30) NULL,
    phoneExtension VARCHAR(10) NULL,
    altPhoneCountryCode VARCHAR(10) NULL,
    altPhoneNumber VARCHAR(30) NULL,
    altPhoneExtension VARCHAR(10) NULL,
    faxCountryCode VARCHAR(10) NULL,
    faxNumber VARCHAR(30) NULL,
    faxExtension VARCHAR(10) NULL,
    email VARCHAR(100) NULL,
    address1 VARCHAR(100) NULL,
    address2 VARCHAR(100) NULL,
    address3 VARCHAR(100) NULL,
    city VARCHAR(50) NULL,
    countryID INT NULL,
    territoryID INT NULL,
    postalCode VARCHAR(20) NULL,
    PRIMARY KEY (accountID, contactTypeID)
)//

-- dateUpdate is the stamp saveReservationDetails checks: a save that brings an older stamp than the
-- stored one was overtaken by another save.
CREATE TABLE reservation (
    reservationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    confirmationNumber VARCHAR(20) NULL,
    statusID INT NOT NULL,
    clientID INT NULL,
    propertyID INT NULL,
    townID INT NOT NULL DEFAULT -1,
    guestFirstName VARCHAR(100) NULL,
    guestLastName VARCHAR(100) NULL,
    salutation VARCHAR(20) NULL,
    frequentGuestID INT NULL,
    accountID INT NULL,
    travelAgentID INT NULL,
    houseAccountID INT NULL,
    gcAccountID INT NULL,
    gcID INT NULL,
    specialInstructions VARCHAR(1000) NULL,
    sourceID INT NULL,
    subSourceID INT NOT NULL DEFAULT 0,
    useMailingInfo TINYINT(1) NOT NULL DEFAULT 1,
    doNotMove VARCHAR(10) NULL,
    isGroup TINYINT(1) NOT NULL DEFAULT 0,
    billingTypeID INT NULL,
    billingAccountNumber VARCHAR(50) NULL,
    cclast4digits VARCHAR(4) NULL,
    dateExpiration VARCHAR(10) NULL,
    cvvCode VARCHAR(500) NULL,
    taxExempt TINYINT(1) NOT NULL DEFAULT 0,
    taxExemptID VARCHAR(50) NULL,
    paymentReferenceID VARCHAR(50) NULL,
    numberOfAdults INT NOT NULL DEFAULT 1,
    numberOfChildren INT NOT NULL DEFAULT 0,
    dateStart DATETIME NOT NULL,
    dateEnd DATETIME NOT NULL,
    earlyCheckOut VARCHAR(30) NULL,
    marketSegmentValue INT NULL,
    referralsValue INT NULL,
    ratePlanID INT NULL,
    ratePromoCode VARCHAR(50) NULL,
    extConfirmationNumber VARCHAR(50) NULL,
    blockID INT NULL,
    isBlockedRes INT NOT NULL DEFAULT 0,
    isPickedRes INT NOT NULL DEFAULT 0,
    blockRes_status INT NULL,
    cancellationNumber VARCHAR(50) NULL,
    adhocRateAmount DECIMAL(19,4) NOT NULL DEFAULT 0,
    transferResID INT NOT NULL DEFAULT -1,
    parkingLotID INT NULL,
    userBooked INT NULL,
    dateBooked DATETIME NULL,
    userUpdate INT NULL,
    dateUpdate DATETIME NULL
)//

CREATE TABLE reservationContact (
    reservationID INT NOT NULL,
    contactTypeID INT NOT NULL,
    salutation VARCHAR(20) NULL,
    contactFirstName VARCHAR(100) NULL,
    contactLastName VARCHAR(100) NULL,
    phoneCountryCode VARCHAR(10) NULL,
    phoneNumber VARCHAR(30) NULL,
    phoneExtension VARCHAR(10) NULL,
    altPhoneCountryCode VARCHAR(10) NULL,
    altPhoneNumber VARCHAR(30) NULL,
    altPhoneExtension VARCHAR(10) NULL,
    faxCountryCode VARCHAR(10) NULL,
    faxNumber VARCHAR(30) NULL,
    faxExtension VARCHAR(10) NULL,
    email VARCHAR(100) NULL,
    address1 VARCHAR(100) NULL,
    address2 VARCHAR(100) NULL,
    address3 VARCHAR(100) NULL,
    city VARCHAR(50) NULL,
    countryID INT NULL,
    territoryID INT NULL,
    postalCode VARCHAR(20) NULL,
    PRIMARY KEY (reservationID, contactTypeID)
)//

-- One row a room-night. A night dropped from its stay (update_reservation_status) is excluded: it is
-- no longer loaded and no longer holds its room.
CREATE TABLE roomAssignment (
    roomAssignmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    reservationID INT NOT NULL,
    dateEffective DATE NOT NULL,
    roomID INT NOT NULL,
    roomClassID INT NOT NULL,
    propertyID INT NOT NULL,
    statusID INT NOT NULL,
    blockID INT NOT NULL DEFAULT -1,
    roomAssignmentNumber INT NOT NULL DEFAULT 1,
    isExcluded TINYINT(1) NOT NULL DEFAULT 0,
    userUpdate INT NULL,
    dateUpdate DATETIME NULL,
    KEY (reservationID),
    KEY (roomID, dateEffective)
)//

-- Notes of reservations (entityType 3) and accounts (entityType 2).
CREATE TABLE notes (
    noteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    entityRefID INT NOT NULL,
    entityType INT NOT NULL,
    noteTypeID INT NOT NULL,
    noteStatusID INT NOT NULL DEFAULT 0,
    note VARCHAR(2000) NULL,
    dateUpdate DATETIME NULL
)//

-- The reservation (T0, with the booking audit columns LoadAnyResDetail reads), its room-nights (T1), its mailing and billing contacts (T2, mailing first) and its parking (T3). statusID NULL or
-- -1 loads a reservation of any status.
CREATE PROCEDURE load_res_detail(IN reservationID INT, IN statusID INT)
BEGIN
    SELECT r.statusID, r.confirmationNumber, r.guestFirstName, r.guestLastName, r.frequentGuestID,
           c.accountName AS companyName, t.accountName AS travelAgentAccountName, r.accountID, r.travelAgentID,
           r.houseAccountID, r.gcAccountID, r.gcID, r.specialInstructions, r.sourceID, r.useMailingInfo, r.doNotMove,
           r.isGroup, r.billingAccountNumber, r.cclast4digits, r.dateExpiration, r.taxExempt, r.taxExemptID, r.cvvCode,
           r.numberOfAdults, r.numberOfChildren, r.dateStart, r.dateEnd, r.earlyCheckOut, r.billingTypeID,
           b.billingTypeName, r.paymentReferenceID, r.salutation AS Salutation, r.marketSegmentValue, r.referralsValue,
           r.userUpdate AS UserUpdate, r.dateUpdate AS dateupdate, u.loginID AS loginid, r.ratePlanID AS rateplanid,
           rp.ratePlanDesc AS rateplanName, r.ratePromoCode, r.extConfirmationNumber, r.blockID, r.isBlockedRes,
           r.isPickedRes, r.blockRes_status, m.marketSegmentName AS marketSegment, f.referralName AS referral,
           r.cancellationNumber, r.adhocRateAmount, r.transferResID, r.subSourceID,
           r.dateBooked AS bookedon, r.userBooked AS userbooked, ub.loginID AS userbookedname
    FROM reservation r
         LEFT JOIN account c ON c.accountID = r.accountID
         LEFT JOIN account t ON t.accountID = r.travelAgentID
         LEFT JOIN billingType b ON b.billingTypeID = r.billingTypeID
         LEFT JOIN marketSegment m ON m.marketSegmentID = r.marketSegmentValue
         LEFT JOIN referral f ON f.referralID = r.referralsValue
         LEFT JOIN ratePlan rp ON rp.ratePlanID = r.ratePlanID
         LEFT JOIN users u ON u.userID = r.userUpdate
         LEFT JOIN users ub ON ub.userID = r.userBooked
    WHERE r.reservationID = reservationID AND (statusID IS NULL OR statusID = -1 OR r.statusID = statusID);

    SELECT a.propertyID, r.townID, p.propertyName, p.clientID, a.roomClassID, a.roomID, rm.roomNumber, a.dateEffective,
           rc.roomClassName, CONCAT(rc.roomClassName, ' : ', rm.roomNumber) AS roomDisplayName, a.blockID, rm.roomSetId,
           a.roomAssignmentNumber
    FROM roomAssignment a
         JOIN reservation r ON r.reservationID = a.reservationID
         JOIN room rm ON rm.roomID = a.roomID
         JOIN roomClass rc ON rc.roomClassID = a.roomClassID
         LEFT JOIN property p ON p.propertyID = a.propertyID
    WHERE a.reservationID = reservationID AND a.isExcluded = 0
    ORDER BY a.dateEffective;

    SELECT k.contactFirstName, k.contactLastName, k.phoneNumber, k.phoneExtension, k.altPhoneNumber, k.altPhoneExtension,
           k.faxNumber, k.faxExtension, k.email, k.address1, k.address2, k.address3, k.city, k.countryID, k.territoryID,
           k.postalCode, k.altPhoneCountryCode, k.phoneCountryCode AS PhoneCountryCode, k.faxCountryCode, k.salutation
    FROM reservationContact k
    WHERE k.reservationID = reservationID
    ORDER BY k.contactTypeID;

    SELECT r.parkingLotID, l.parkinglotName
    FROM reservation r LEFT JOIN parkingLot l ON l.parkingLotID = r.parkingLotID
    WHERE r.reservationID = reservationID;
END//

CREATE PROCEDURE get_property_details(IN propertyID INT)
BEGIN
    SELECT p.propertyID, p.clientID, p.propertyName, p.assignRoomsAutomatic
    FROM property p
    WHERE p.propertyID = propertyID;
END//

CREATE PROCEDURE get_room_details(IN roomID INT)
BEGIN
    SELECT rm.propertyID, p.propertyName, rm.roomID, rm.roomClassID, rm.roomNumber, rc.roomClassName, rm.roomSetId, rm.isDirty
    FROM room rm
         JOIN roomClass rc ON rc.roomClassID = rm.roomClassID
         LEFT JOIN property p ON p.propertyID = rm.propertyID
    WHERE rm.roomID = roomID;
END//

-- A room is taken on a night when a night of another reservation holds it; excluded nights and
-- status 4 (cancelled by manager) free their rooms.
CREATE FUNCTION room_is_free(pRoomID INT, pStart DATE, pEnd DATE, pReservationID INT) RETURNS TINYINT(1)
READS SQL DATA
BEGIN
    RETURN NOT EXISTS (SELECT 1 FROM roomAssignment a JOIN reservation r ON r.reservationID = a.reservationID
                       WHERE a.roomID = pRoomID AND a.dateEffective >= pStart AND a.dateEffective < pEnd
                         AND a.reservationID <> pReservationID AND a.isExcluded = 0 AND r.statusID <> 4);
END//

-- Rooms of the property (of every property of the client when propertyID is -1) and of the room
-- class (any class when -1) that are free on every night of the stay.
CREATE PROCEDURE get_rooms_available(IN adults INT, IN children INT, IN dateStart DATETIME, IN dateEnd DATETIME,
    IN propertyID INT, IN roomClassID INT, IN sourceID INT, IN clientID INT, IN assignRoom INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT rm.propertyID, p.propertyName, rm.roomID, rm.roomClassID, rm.roomNumber, rc.roomClassName, rm.roomSetId
    FROM room rm
         JOIN roomClass rc ON rc.roomClassID = rm.roomClassID
         JOIN property p ON p.propertyID = rm.propertyID
    WHERE (rm.propertyID = propertyID OR (propertyID = -1 AND p.clientID = clientID))
      AND (roomClassID IS NULL OR roomClassID = -1 OR rm.roomClassID = roomClassID)
      AND room_is_free(rm.roomID, DATE(dateStart), DATE(dateEnd), -1)
    ORDER BY rm.roomClassID, rm.roomID;
END//

-- Inserts a new reservation (reservationID -1) with its confirmation number, or updates one whose
-- stored stamp is not newer than dateLastUpdated, the stamp of the version the caller read. Returns
-- the reservation's ID and its new stamp, or -1 when another save came first. Stamps only grow, so
-- a stamp from a save that was rolled back does not count as stale.
CREATE PROCEDURE save_reservation_details(IN reservationID INT, IN dateLastUpdated DATETIME, IN userUpdate INT,
    IN statusID INT, IN clientID INT, IN propertyID INT, IN townID INT, IN guestFirstName VARCHAR(100),
    IN guestLastName VARCHAR(100), IN salutation VARCHAR(20), IN frequentGuestID INT, IN accountID INT,
    IN travelAgentID INT, IN houseAccountID INT, IN gcAccountID INT, IN gcID INT, IN specialInstructions VARCHAR(1000),
    IN sourceID INT, IN subSourceID INT, IN useMailingInfo TINYINT(1), IN doNotMove VARCHAR(10), IN isGroup TINYINT(1),
    IN billingTypeID INT, IN billingAccountNumber VARCHAR(50), IN cclast4digits VARCHAR(4), IN dateExpiration VARCHAR(10),
    IN cvvCode VARCHAR(500), IN taxExempt TINYINT(1), IN taxExemptID VARCHAR(50), IN paymentReferenceID VARCHAR(50),
    IN numberOfAdults INT, IN numberOfChildren INT, IN dateStart DATETIME, IN dateEnd DATETIME, IN earlyCheckOut VARCHAR(30),
    IN marketSegmentValue INT, IN referralsValue INT, IN ratePlanID INT, IN ratePromoCode VARCHAR(50),
    IN extConfirmationNumber VARCHAR(50), IN blockID INT, IN isBlockedRes INT, IN isPickedRes INT, IN blockRes_status INT,
    IN cancellationNumber VARCHAR(50), IN adhocRateAmount DECIMAL(19,4), IN transferResID INT, IN parkingLotID INT)
BEGIN
    DECLARE savedID INT DEFAULT reservationID;
    DECLARE storedStamp DATETIME;
    DECLARE newStamp DATETIME DEFAULT NOW();
    IF savedID IS NULL OR savedID = -1 THEN
        INSERT INTO reservation (statusID, clientID, propertyID, townID, guestFirstName, guestLastName, salutation,
            frequentGuestID, accountID, travelAgentID, houseAccountID, gcAccountID, gcID, specialInstructions, sourceID,
            subSourceID, useMailingInfo, doNotMove, isGroup, billingTypeID, billingAccountNumber, cclast4digits,
            dateExpiration, cvvCode, taxExempt, taxExemptID, paymentReferenceID, numberOfAdults, numberOfChildren,
            dateStart, dateEnd, earlyCheckOut, marketSegmentValue, referralsValue, ratePlanID, ratePromoCode,
            extConfirmationNumber, blockID, isBlockedRes, isPickedRes, blockRes_status, cancellationNumber,
            adhocRateAmount, transferResID, parkingLotID, userBooked, dateBooked, userUpdate, dateUpdate)
        VALUES (statusID, clientID, propertyID, COALESCE(townID, -1), guestFirstName, guestLastName, salutation,
            frequentGuestID, accountID, travelAgentID, houseAccountID, gcAccountID, gcID, specialInstructions, sourceID,
            COALESCE(subSourceID, 0), COALESCE(useMailingInfo, 1), doNotMove, COALESCE(isGroup, 0), billingTypeID,
            billingAccountNumber, cclast4digits, dateExpiration, cvvCode, COALESCE(taxExempt, 0), taxExemptID,
            paymentReferenceID, numberOfAdults, COALESCE(numberOfChildren, 0), dateStart, dateEnd, earlyCheckOut,
            marketSegmentValue, referralsValue, ratePlanID, ratePromoCode, extConfirmationNumber, blockID,
            COALESCE(isBlockedRes, 0), COALESCE(isPickedRes, 0), blockRes_status, cancellationNumber,
            COALESCE(adhocRateAmount, 0), COALESCE(transferResID, -1), parkingLotID, userUpdate, newStamp, userUpdate, newStamp);
        SET savedID = LAST_INSERT_ID();
        UPDATE reservation r SET r.confirmationNumber = CAST(100000 + savedID AS CHAR) WHERE r.reservationID = savedID;
    ELSE
        SELECT r.dateUpdate INTO storedStamp FROM reservation r WHERE r.reservationID = savedID FOR UPDATE;
        IF storedStamp IS NOT NULL AND (dateLastUpdated IS NULL OR storedStamp > dateLastUpdated) THEN
            SET savedID = -1;
        ELSE
            -- The stamp always moves on, even for two saves within one second.
            SET newStamp = GREATEST(newStamp, COALESCE(storedStamp, newStamp) + INTERVAL 1 SECOND,
                COALESCE(dateLastUpdated, newStamp) + INTERVAL 1 SECOND);
            UPDATE reservation r SET r.statusID = statusID, r.clientID = clientID, r.propertyID = propertyID,
                r.townID = COALESCE(townID, -1), r.guestFirstName = guestFirstName, r.guestLastName = guestLastName,
                r.salutation = salutation, r.frequentGuestID = frequentGuestID, r.accountID = accountID,
                r.travelAgentID = travelAgentID, r.houseAccountID = houseAccountID, r.gcAccountID = gcAccountID,
                r.gcID = gcID, r.specialInstructions = specialInstructions, r.sourceID = sourceID,
                r.subSourceID = COALESCE(subSourceID, 0), r.useMailingInfo = COALESCE(useMailingInfo, 1),
                r.doNotMove = doNotMove, r.isGroup = COALESCE(isGroup, 0), r.billingTypeID = billingTypeID,
                r.billingAccountNumber = billingAccountNumber, r.cclast4digits = cclast4digits,
                r.dateExpiration = dateExpiration, r.cvvCode = cvvCode, r.taxExempt = COALESCE(taxExempt, 0),
                r.taxExemptID = taxExemptID, r.paymentReferenceID = paymentReferenceID, r.numberOfAdults = numberOfAdults,
                r.numberOfChildren = COALESCE(numberOfChildren, 0), r.dateStart = dateStart, r.dateEnd = dateEnd,
                r.earlyCheckOut = earlyCheckOut, r.marketSegmentValue = marketSegmentValue,
                r.referralsValue = referralsValue, r.ratePlanID = ratePlanID, r.ratePromoCode = ratePromoCode,
                r.extConfirmationNumber = extConfirmationNumber, r.blockID = blockID,
                r.isBlockedRes = COALESCE(isBlockedRes, 0), r.isPickedRes = COALESCE(isPickedRes, 0),
                r.blockRes_status = blockRes_status, r.cancellationNumber = cancellationNumber,
                r.adhocRateAmount = COALESCE(adhocRateAmount, 0), r.transferResID = COALESCE(transferResID, -1),
                r.parkingLotID = parkingLotID, r.userUpdate = userUpdate, r.dateUpdate = newStamp
            WHERE r.reservationID = savedID;
        END IF;
    END IF;
    SELECT savedID AS reservationID, IF(savedID = -1, NULL, newStamp) AS dateUpdate;
END//

-- contactTypeID 1 saves the mailing contact, 2 the billing contact.
CREATE PROCEDURE save_reservation_contact(IN reservationID INT, IN contactTypeID INT, IN salutation VARCHAR(20),
    IN contactFirstName VARCHAR(100), IN contactLastName VARCHAR(100), IN phoneCountryCode VARCHAR(10),
    IN phoneNumber VARCHAR(30), IN phoneExtension VARCHAR(10), IN altPhoneCountryCode VARCHAR(10),
    IN altPhoneNumber VARCHAR(30), IN altPhoneExtension VARCHAR(10), IN faxCountryCode VARCHAR(10), IN faxNumber VARCHAR(30),
    IN faxExtension VARCHAR(10), IN email VARCHAR(100), IN address1 VARCHAR(100), IN address2 VARCHAR(100),
    IN address3 VARCHAR(100), IN city VARCHAR(50), IN countryID INT, IN territoryID INT, IN postalCode VARCHAR(20))
BEGIN
    DELETE FROM reservationContact WHERE reservationContact.reservationID = reservationID
        AND reservationContact.contactTypeID = contactTypeID;
    INSERT INTO reservationContact (reservationID, contactTypeID, salutation, contactFirstName, contactLastName,
        phoneCountryCode, phoneNumber, phoneExtension, altPhoneCountryCode, altPhoneNumber, altPhoneExtension,
        faxCountryCode, faxNumber, faxExtension, email, address1, address2, address3, city, countryID, territoryID, postalCode)
    VALUES (reservationID, contactTypeID, salutation, contactFirstName, contactLastName, phoneCountryCode, phoneNumber,
        phoneExtension, altPhoneCountryCode, altPhoneNumber, altPhoneExtension, faxCountryCode, faxNumber, faxExtension,
        email, address1, address2, address3, city, countryID, territoryID, postalCode);
END//

CREATE PROCEDURE get_confirmation_no(IN reservationID INT)
BEGIN
    SELECT CAST(r.confirmationNumber AS INT) AS confirmationNumber FROM reservation r WHERE r.reservationID = reservationID;
END//

CREATE PROCEDURE delete_rooms_for_reservation(IN reservationID INT)
BEGIN
    DELETE FROM roomAssignment WHERE roomAssignment.reservationID = reservationID;
END//

-- Writes the room-nights of one range [dateArrived, dateDeparted) in one room. Returns 1, or 0 and
-- writes nothing when another reservation holds the room on one of the nights.
CREATE PROCEDURE insert_room_details(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceid INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN enforce TINYINT(1), IN validRate TINYINT(1), IN assignRoom INT, IN reservationID INT, IN StatusID INT,
    IN userUpdate INT, IN dateUpdate DATETIME, IN roomAssignmentNumber INT, IN isNewReservation TINYINT(1),
    IN ratePromoCode VARCHAR(50), IN blockID INT)
BEGIN
    DECLARE night DATE DEFAULT DATE(dateArrived);
    IF NOT room_is_free(roomID, DATE(dateArrived), DATE(dateDeparted), reservationID) THEN
        SELECT 0 AS saved;
    ELSE
        WHILE night < DATE(dateDeparted) DO
            INSERT INTO roomAssignment (reservationID, dateEffective, roomID, roomClassID, propertyID, statusID, blockID,
                roomAssignmentNumber, userUpdate, dateUpdate)
            VALUES (reservationID, night, roomID, roomClassID, propertyID, StatusID, COALESCE(blockID, -1),
                COALESCE(roomAssignmentNumber, 1), userUpdate, COALESCE(dateUpdate, NOW()));
            SET night = night + INTERVAL 1 DAY;
        END WHILE;
        SELECT 1 AS saved;
    END IF;
END//

-- The same for a channel (GDS) modification, which also sends the stay it replaces.
CREATE PROCEDURE insert_room_details_GDS(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceid INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN enforce TINYINT(1), IN validRate TINYINT(1), IN assignRoom INT, IN reservationID INT, IN StatusID INT,
    IN userUpdate INT, IN dateUpdate DATETIME, IN roomAssignmentNumber INT, IN isNewReservation TINYINT(1),
    IN ratePromoCode VARCHAR(50), IN blockID INT, IN res_adate DATETIME, IN res_ddate DATETIME, IN res_roomclassid INT)
BEGIN
    CALL insert_room_details(adults, persons, dateArrived, dateDeparted, sourceid, townID, clientID, propertyID,
        roomClassID, roomID, enforce, validRate, assignRoom, reservationID, StatusID, userUpdate, dateUpdate,
        roomAssignmentNumber, isNewReservation, ratePromoCode, blockID);
END//

-- Advanced groups: the block's nights [dStartdate, dEnddate) go to the assigned room, or to the
-- group's unassigned room when none is assigned. Returns 1, or 0 when there is no such room or
-- another reservation holds the assigned room on one of the nights.
CREATE PROCEDURE Save_AssignRooms_GQ(IN iClientID INT, IN iPropertyID INT, IN dStartdate DATETIME, IN dEnddate DATETIME,
    IN userUpdate INT, IN reservationID INT, IN blockID INT, IN assignRoomID INT, IN unassignRoomID INT,
    IN roomNumber VARCHAR(100), IN isNewlyassigned TINYINT(1), IN isNewReservation TINYINT(1), IN dateUpdate DATETIME)
BEGIN
    DECLARE night DATE DEFAULT DATE(dStartdate);
    DECLARE theRoomID INT DEFAULT IF(assignRoomID > 0, assignRoomID, unassignRoomID);
    DECLARE theClassID INT;
    DECLARE theStatusID INT;
    SELECT rm.roomClassID INTO theClassID FROM room rm WHERE rm.roomID = theRoomID;
    SELECT r.statusID INTO theStatusID FROM reservation r WHERE r.reservationID = reservationID;
    IF theClassID IS NULL OR theStatusID IS NULL
       OR (assignRoomID > 0 AND NOT room_is_free(assignRoomID, DATE(dStartdate), DATE(dEnddate), reservationID)) THEN
        SELECT 0 AS saved;
    ELSE
        WHILE night < DATE(dEnddate) DO
            INSERT INTO roomAssignment (reservationID, dateEffective, roomID, roomClassID, propertyID, statusID, blockID,
                roomAssignmentNumber, userUpdate, dateUpdate)
            VALUES (reservationID, night, theRoomID, theClassID, iPropertyID, theStatusID, COALESCE(blockID, -1), 1,
                userUpdate, COALESCE(dateUpdate, NOW()));
            SET night = night + INTERVAL 1 DAY;
        END WHILE;
        SELECT 1 AS saved;
    END IF;
END//

-- Sets the room assignment number of the reservation's night in that room class; returns the number
-- of nights found (0 when there is none).
CREATE PROCEDURE Update_RoomAssignmentNO_GQ(IN dateEffective DATETIME, IN roomClassID INT, IN roomAssignmentNumber INT,
    IN blockID INT, IN reservationID INT)
BEGIN
    UPDATE roomAssignment a SET a.roomAssignmentNumber = roomAssignmentNumber, a.blockID = blockID
    WHERE a.reservationID = reservationID AND a.dateEffective = DATE(dateEffective) AND a.roomClassID = roomClassID;
    SELECT COUNT(*) AS updated FROM roomAssignment a
    WHERE a.reservationID = reservationID AND a.dateEffective = DATE(dateEffective) AND a.roomClassID = roomClassID;
END//

-- Drops the reservation's nights on the listed dates (comma-separated, MM/dd/yyyy or yyyy-MM-dd)
-- from its stay, recording the status statusID on them.
CREATE PROCEDURE update_reservation_status(IN reservationID INT, IN statusID INT, IN dateEffective VARCHAR(4000),
    IN userID INT)
BEGIN
    DECLARE rest VARCHAR(4000) DEFAULT CONCAT(COALESCE(dateEffective, ''), ',');
    DECLARE entry VARCHAR(40);
    DECLARE night DATE;
    WHILE rest <> '' DO
        SET entry = TRIM(SUBSTRING_INDEX(rest, ',', 1));
        SET rest = SUBSTRING(rest, LENGTH(SUBSTRING_INDEX(rest, ',', 1)) + 2);
        IF entry <> '' THEN
            SET night = IF(entry LIKE '%/%', STR_TO_DATE(entry, '%m/%d/%Y'), STR_TO_DATE(LEFT(entry, 10), '%Y-%m-%d'));
            UPDATE roomAssignment a SET a.statusID = statusID, a.isExcluded = 1, a.userUpdate = userID, a.dateUpdate = NOW()
            WHERE a.reservationID = reservationID AND a.dateEffective = night;
        END IF;
    END WHILE;
END//

-- Changes the status of the reservation and of the nights of its stay.
CREATE PROCEDURE change_reservation_status(IN reservationID INT, IN statusID INT, IN userID INT)
BEGIN
    UPDATE roomAssignment a SET a.statusID = statusID, a.userUpdate = userID, a.dateUpdate = NOW()
    WHERE a.reservationID = reservationID AND a.isExcluded = 0;
    UPDATE reservation r SET r.statusID = statusID, r.userUpdate = userID WHERE r.reservationID = reservationID;
END//

-- Changes the status and the credit limit of the reservation's master folio.
CREATE PROCEDURE change_reservation_status_and_credit_limit(IN reservationID INT, IN statusID INT, IN userID INT,
    IN creditLimit DECIMAL(19,4))
BEGIN
    CALL change_reservation_status(reservationID, statusID, userID);
    UPDATE folio f SET f.creditLimit = creditLimit WHERE f.reservationID = reservationID AND f.isDefault = 1;
END//

CREATE PROCEDURE get_default_status(IN sourceID INT, IN propertyID INT)
BEGIN
    SELECT COALESCE((SELECT s.statusID FROM sourceDefaultStatus s WHERE s.sourceID = sourceID AND s.propertyID = propertyID), 1)
        AS statusID;
END//

CREATE PROCEDURE set_room_status_dirty(IN roomID INT, IN userUpdate INT)
BEGIN
    UPDATE room rm SET rm.isDirty = 1, rm.userUpdate = userUpdate, rm.dateUpdate = NOW() WHERE rm.roomID = roomID;
END//

-- The account (T0) and its mailing and billing contacts (T1, mailing first).
CREATE PROCEDURE get_account_details(IN accountID INT)
BEGIN
    SELECT a.accountID, a.clientID, a.accountType, a.accountName, a.accountFirstName, a.accountLastName, a.salutation,
           a.accountPaymentTypeID, a.billingTypeID, b.billingTypeName, a.billingAccountNumber, a.dateExpiration,
           a.cclast4digits, a.billingNotes, a.taxExempt, a.taxExemptID, a.specialInstructions, a.useMailingInfo,
           a.copyMailingToReservation, a.copyBillingToReservation, a.marketSegmentValue, m.marketSegmentName,
           a.referralsValue, f.referralName
    FROM account a
         LEFT JOIN billingType b ON b.billingTypeID = a.billingTypeID
         LEFT JOIN marketSegment m ON m.marketSegmentID = a.marketSegmentValue
         LEFT JOIN referral f ON f.referralID = a.referralsValue
    WHERE a.accountID = accountID;

    SELECT k.contactFirstName, k.contactLastName, k.phoneNumber, k.phoneExtension, k.altPhoneNumber, k.altPhoneExtension,
           k.faxNumber, k.faxExtension, k.email, k.address1, k.address2, k.address3, k.city, k.countryID, k.territoryID,
           k.postalCode, k.altPhoneCountryCode, k.phoneCountryCode, k.faxCountryCode, k.salutation
    FROM accountContact k
    WHERE k.accountID = accountID
    ORDER BY k.contactTypeID;
END//

CREATE PROCEDURE get_notes(IN entityRefID INT, IN entityType INT)
BEGIN
    SELECT n.noteID, n.noteTypeID, n.noteStatusID, n.note, n.entityRefID, n.entityType
    FROM notes n
    WHERE n.entityRefID = entityRefID AND n.entityType = entityType
    ORDER BY n.noteID;
END//

-- Inserts the note when noteID is -1, else updates it; returns its ID.
CREATE PROCEDURE save_note(IN noteID INT, IN entityRefID INT, IN entityType INT, IN noteTypeID INT, IN noteStatusID INT,
    IN note VARCHAR(2000))
BEGIN
    DECLARE savedID INT DEFAULT noteID;
    IF savedID IS NULL OR savedID = -1 THEN
        INSERT INTO notes (entityRefID, entityType, noteTypeID, noteStatusID, note, dateUpdate)
        VALUES (entityRefID, entityType, noteTypeID, COALESCE(noteStatusID, 0), note, NOW());
        SET savedID = LAST_INSERT_ID();
    ELSE
        UPDATE notes n SET n.entityRefID = entityRefID, n.entityType = entityType, n.noteTypeID = noteTypeID,
            n.noteStatusID = COALESCE(noteStatusID, 0), n.note = note, n.dateUpdate = NOW()
        WHERE n.noteID = savedID;
    END IF;
    SELECT savedID AS noteID;
END//

-- ==== Reservation look-ups: availability, credit limit, exemption, keys, CRS, addresses ========

-- The property's credit-limit policy for a reservation's master folio (Utils.GetPropertyDetails):
-- defaultCreditLimitOnReservation 1 a percentage of a basis (defaultCreditLimitType 1 total
-- charges, 2 room charges, 3 balance), 2 a fixed amount, 3 the charges of the first nights; NULL
-- or 0 sets no limit.
ALTER TABLE property ADD COLUMN IF NOT EXISTS defaultCreditLimitOnReservation INT NULL//
ALTER TABLE property ADD COLUMN IF NOT EXISTS defaultCreditLimitType INT NULL//
ALTER TABLE property ADD COLUMN IF NOT EXISTS percentCreditLimitOnReservation DECIMAL(19,4) NULL//
ALTER TABLE property ADD COLUMN IF NOT EXISTS FixedCreditLimitOnReservation DECIMAL(19,4) NULL//
ALTER TABLE property ADD COLUMN IF NOT EXISTS noOfNightChargesasCreditOnReservation INT NULL//

-- The nights of a reservation that are tax exempt (setExemption), from and to both included, and
-- when that was set.
ALTER TABLE reservation ADD COLUMN IF NOT EXISTS taxExemptFrom DATE NULL//
ALTER TABLE reservation ADD COLUMN IF NOT EXISTS taxExemptTo DATE NULL//
ALTER TABLE reservation ADD COLUMN IF NOT EXISTS taxExemptDate DATETIME NULL//

-- Keys waiting at a routing station to be cut by a terminal's key encoder.
CREATE TABLE keyInformation (
    keyInformationID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    propertyID INT NOT NULL,
    toStationNumber VARCHAR(20) NOT NULL,
    terminalNumber VARCHAR(20) NOT NULL,
    keyLink INT NOT NULL DEFAULT 0,
    reservationID INT NULL,
    roomNumber VARCHAR(20) NULL,
    guestName VARCHAR(200) NULL,
    dateArrive DATETIME NULL,
    dateDepart DATETIME NULL,
    numberOfKeys INT NOT NULL DEFAULT 1,
    dateInsert DATETIME NOT NULL
)//

-- Central reservation systems (channels), and what their codes stand for here: codeType 'CCType'
-- (card type), 'RatePlan' (rate plan list value), 'RoomType' (room class), 'ResStatus'
-- (reservation status), 'Source', 'Property', 'ChainCode' and 'OriginCode' (list ids). A NULL
-- clientID or propertyID serves every client or property.
CREATE TABLE crs (
    crsID INT NOT NULL PRIMARY KEY,
    crsName VARCHAR(50) NOT NULL
)//

CREATE TABLE crsCodeMapping (
    crsID INT NOT NULL,
    codeType VARCHAR(20) NOT NULL,
    clientID INT NULL,
    propertyID INT NULL,
    crsCode VARCHAR(50) NOT NULL,
    innCenterValue VARCHAR(50) NOT NULL,
    KEY (crsID, codeType, crsCode)
)//

CREATE TABLE country (
    countryID INT NOT NULL PRIMARY KEY,
    countryCode VARCHAR(3) NOT NULL,
    countryName VARCHAR(100) NOT NULL
)//

-- States (territories) of a country, found by code or name.
CREATE TABLE state (
    stateID INT NOT NULL PRIMARY KEY,
    countryID INT NOT NULL,
    stateCode VARCHAR(10) NOT NULL,
    stateName VARCHAR(100) NOT NULL
)//

-- The rooms of the property (of every property of the client when propertyID is -1), room class
-- and room (any when -1) that are free on every night [dateArrived, dateDeparted); the nights
-- that reservationID itself holds count as free.
CREATE PROCEDURE get_commonly_available_rooms(IN adults INT, IN persons INT, IN dateArrived DATETIME,
    IN dateDeparted DATETIME, IN sourceid INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT,
    IN roomID INT, IN enforce TINYINT(1), IN validRate TINYINT(1), IN assignRoom INT, IN reservationID INT,
    IN blockID INT, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT rm.propertyID, p.propertyName, rm.roomID, rm.roomClassID, rm.roomNumber, rc.roomClassName, rm.roomSetId
    FROM room rm
         JOIN roomClass rc ON rc.roomClassID = rm.roomClassID
         JOIN property p ON p.propertyID = rm.propertyID
    WHERE (rm.propertyID = propertyID OR (COALESCE(propertyID, -1) = -1 AND p.clientID = clientID))
      AND (COALESCE(roomClassID, -1) = -1 OR rm.roomClassID = roomClassID)
      AND (COALESCE(roomID, -1) = -1 OR rm.roomID = roomID)
      AND room_is_free(rm.roomID, DATE(dateArrived), DATE(dateDeparted), COALESCE(reservationID, -1))
    ORDER BY rm.roomClassID, rm.roomID;
END//

-- The same rooms night by night: one row for each night of [dateArrived, dateDeparted) and each
-- room free on that night.
CREATE PROCEDURE get_available_rooms_for_each_day(IN adults INT, IN persons INT, IN dateArrived DATETIME,
    IN dateDeparted DATETIME, IN sourceid INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT,
    IN roomID INT, IN enforce TINYINT(1), IN validRate TINYINT(1), IN assignRoom INT, IN reservationID INT,
    IN blockID INT, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    WITH RECURSIVE night (dateEffective) AS (
        SELECT DATE(dateArrived) FROM DUAL WHERE DATE(dateArrived) < DATE(dateDeparted)
        UNION ALL
        SELECT dateEffective + INTERVAL 1 DAY FROM night WHERE dateEffective + INTERVAL 1 DAY < DATE(dateDeparted)
    )
    SELECT n.dateEffective, rm.propertyID, p.propertyName, rm.roomID, rm.roomClassID, rm.roomNumber, rc.roomClassName,
           rm.roomSetId
    FROM night n
         JOIN room rm
         JOIN roomClass rc ON rc.roomClassID = rm.roomClassID
         JOIN property p ON p.propertyID = rm.propertyID
    WHERE (rm.propertyID = propertyID OR (COALESCE(propertyID, -1) = -1 AND p.clientID = clientID))
      AND rm.roomClassID = IF(COALESCE(roomClassID, -1) = -1, rm.roomClassID, roomClassID)
      AND rm.roomID = IF(COALESCE(roomID, -1) = -1, rm.roomID, roomID)
      AND room_is_free(rm.roomID, n.dateEffective, n.dateEffective + INTERVAL 1 DAY, COALESCE(reservationID, -1))
    ORDER BY n.dateEffective, rm.roomClassID, rm.roomID;
END//

-- 1 when no reservation holds the room on a night of [dateStart, dateEnd), else 0.
CREATE PROCEDURE check_syndicate_rooms(IN dateStart DATETIME, IN dateEnd DATETIME, IN roomID INT)
BEGIN
    SELECT room_is_free(roomID, DATE(dateStart), DATE(dateEnd), -1) AS isFree;
END//

-- The property's credit-limit policy.
CREATE PROCEDURE get_property_policy(IN propertyID INT)
BEGIN
    SELECT p.propertyID, p.clientID, p.propertyName, p.defaultCreditLimitOnReservation, p.defaultCreditLimitType,
           p.percentCreditLimitOnReservation, p.FixedCreditLimitOnReservation, p.noOfNightChargesasCreditOnReservation
    FROM property p
    WHERE p.propertyID = propertyID;
END//

-- The taxes (sub-transactions of ledger type 4, not void) of the charges on the reservation's
-- folios dated from exemptFrom to exemptTo: what a tax exemption over those nights takes off. A
-- void sub-transaction has status 9 (a loaded sub-transaction keeps 7, 8 or 9, any other status
-- reads as 4), or 3.
CREATE PROCEDURE get_folio_items_for_exemption(IN reservationID INT, IN exemptFrom DATETIME, IN exemptTo DATETIME)
BEGIN
    SELECT t.transactionID, t.itemID, t.folioID, m.dateEffective, m.displayCaption, t.ledgerAccountID,
           t.ledgerAccountName, t.amount
    FROM folioItem t
         JOIN folioItem m ON m.itemID = t.itemID AND m.isMaster = 1
         JOIN folio f ON f.folioID = t.folioID
    WHERE f.reservationID = reservationID AND t.isMaster = 0 AND t.ledgerAccountTypeID = 4
      AND t.transactionStatusID NOT IN (3, 9)
      AND DATE(m.dateEffective) BETWEEN DATE(exemptFrom) AND DATE(exemptTo)
    ORDER BY m.dateEffective, t.transactionID;
END//

-- Makes the reservation tax exempt from exemptFrom to exemptTo (both included), set at
-- currentDate (dateUpdate, the reservation's save stamp, is left alone); with isUpdateFolio 1 the
-- taxes of its folios on those nights are voided (9) too.
CREATE PROCEDURE set_exemption(IN reservationID INT, IN isUpdateFolio INT, IN exemptFrom DATETIME,
    IN exemptTo DATETIME, IN currentDate DATETIME)
BEGIN
    UPDATE reservation r SET r.taxExemptFrom = DATE(exemptFrom), r.taxExemptTo = DATE(exemptTo),
        r.taxExemptDate = COALESCE(currentDate, NOW())
    WHERE r.reservationID = reservationID;
    IF isUpdateFolio = 1 THEN
        UPDATE folioItem t
               JOIN folioItem m ON m.itemID = t.itemID AND m.isMaster = 1
               JOIN folio f ON f.folioID = t.folioID
        SET t.transactionStatusID = 9
        WHERE f.reservationID = reservationID AND t.isMaster = 0 AND t.ledgerAccountTypeID = 4
          AND DATE(m.dateEffective) BETWEEN DATE(exemptFrom) AND DATE(exemptTo);
    END IF;
END//

-- The keys waiting at a routing station for a terminal (keyLink NULL reads as 0).
CREATE PROCEDURE get_key_information(IN toStationNumber VARCHAR(20), IN terminalNumber VARCHAR(20), IN propertyID INT,
    IN keyLink INT)
BEGIN
    SELECT k.keyInformationID, k.reservationID, k.roomNumber, k.guestName, k.dateArrive, k.dateDepart, k.numberOfKeys,
           k.keyLink
    FROM keyInformation k
    WHERE k.propertyID = propertyID AND k.toStationNumber = toStationNumber AND k.terminalNumber = terminalNumber
      AND k.keyLink = COALESCE(keyLink, 0)
    ORDER BY k.keyInformationID;
END//

-- Takes those keys off the station once they are cut.
CREATE PROCEDURE remove_key_information(IN toStationNumber VARCHAR(20), IN terminalNumber VARCHAR(20),
    IN propertyID INT, IN keyLink INT)
BEGIN
    DELETE FROM keyInformation
    WHERE keyInformation.propertyID = propertyID AND keyInformation.toStationNumber = toStationNumber
      AND keyInformation.terminalNumber = terminalNumber AND keyInformation.keyLink = COALESCE(keyLink, 0);
END//

-- The reservation (T0) and its nights with their rooms (T1).
CREATE PROCEDURE get_reservation_information(IN reservationID INT)
BEGIN
    SELECT r.reservationID, r.confirmationNumber, r.statusID, r.guestFirstName, r.guestLastName, r.dateStart, r.dateEnd,
           r.numberOfAdults, r.numberOfChildren, r.propertyID, p.propertyName
    FROM reservation r LEFT JOIN property p ON p.propertyID = r.propertyID
    WHERE r.reservationID = reservationID;
    SELECT a.dateEffective, a.roomID, rm.roomNumber, a.roomClassID, rc.roomClassName
    FROM roomAssignment a
         JOIN room rm ON rm.roomID = a.roomID
         JOIN roomClass rc ON rc.roomClassID = a.roomClassID
    WHERE a.reservationID = reservationID AND a.isExcluded = 0
    ORDER BY a.dateEffective;
END//

-- At check-out, once confirmed (isConfirm 1): the pending items of the reservation's folios, and
-- the item that carries its balance to an account (autoTransferFItemID), are posted.
CREATE PROCEDURE post_folios_on_checkout(IN reservationID INT, IN userID INT, IN autoTransferFItemID CHAR(36),
    IN isConfirm INT)
BEGIN
    IF isConfirm = 1 THEN
        UPDATE folioItem i JOIN folio f ON f.folioID = i.folioID
        SET i.transactionStatusID = 2
        WHERE (f.reservationID = reservationID OR i.itemID = autoTransferFItemID) AND i.transactionStatusID = 1;
        UPDATE folio f SET f.userUpdate = userID, f.dateUpdate = NOW() WHERE f.reservationID = reservationID;
    END IF;
END//

CREATE PROCEDURE get_innCenter_crs_id(IN crsName VARCHAR(50))
BEGIN
    SELECT COALESCE((SELECT MIN(c.crsID) FROM crs c WHERE c.crsName = crsName), -1) AS crsID;
END//

-- What a CRS code of a kind stands for here, for the client and property (-1 or NULL: any).
CREATE PROCEDURE get_crs_mapped_value(IN crsID INT, IN codeType VARCHAR(20), IN crsCode VARCHAR(50), IN clientID INT,
    IN propertyID INT)
BEGIN
    SELECT m.innCenterValue
    FROM crsCodeMapping m
    WHERE m.crsID = crsID AND m.codeType = codeType AND m.crsCode = crsCode
      AND (m.clientID IS NULL OR COALESCE(clientID, -1) = -1 OR m.clientID = clientID)
      AND (m.propertyID IS NULL OR COALESCE(propertyID, -1) = -1 OR m.propertyID = propertyID)
    LIMIT 1;
END//

-- The other way round: the CRS code for a value of ours.
CREATE PROCEDURE get_crs_code(IN crsID INT, IN codeType VARCHAR(20), IN innCenterValue VARCHAR(50), IN propertyID INT)
BEGIN
    SELECT m.crsCode
    FROM crsCodeMapping m
    WHERE m.crsID = crsID AND m.codeType = codeType AND m.innCenterValue = innCenterValue
      AND (m.propertyID IS NULL OR COALESCE(propertyID, -1) = -1 OR m.propertyID = propertyID)
    LIMIT 1;
END//

-- A state (by code or name) with its country; no row for an unknown state.
CREATE PROCEDURE get_state_and_country_id(IN state VARCHAR(100))
BEGIN
    SELECT s.stateID, s.countryID
    FROM state s
    WHERE s.stateCode = state OR s.stateName = state
    ORDER BY s.stateID;
END//

CREATE PROCEDURE get_country_id(IN country VARCHAR(100))
BEGIN
    SELECT COALESCE((SELECT MIN(c.countryID) FROM country c WHERE c.countryCode = country OR c.countryName = country), -1)
        AS countryID;
END//

CREATE PROCEDURE get_country_name(IN countryID INT)
BEGIN
    SELECT COALESCE((SELECT c.countryName FROM country c WHERE c.countryID = countryID), '') AS countryName;
END//


-- ==== Rates ====================================================================================

-- Rate plans: the plans a stay is booked under (574 is the ad hoc plan).
CREATE TABLE ratePlan (
    ratePlanID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    ratePlanDesc VARCHAR(100) NOT NULL
)//

-- A rate of a plan for a room class. amount prices rateInterval nights for up to maxAdults adults
-- and maxPersons guests; each adult beyond adds adultAdditional, each other guest beyond
-- childAdditional. componentAmount is the package's share of the price. A prorated rate charges
-- proRateAmount (+ proRatedComponentAmount) a night for nights past its interval. A derived rate
-- (derivedFromRateID set) is priced from its parent rate: derivedOffsetAmount percent of it when
-- derivedIsPercent, else the parent's price plus derivedOffsetAmount. A rate with a promoCode is
-- offered only for that code.
CREATE TABLE rate (
    rateID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    ratePlanID INT NOT NULL,
    roomClassID INT NOT NULL,
    rateDisplayName VARCHAR(100) NOT NULL,
    rateInterval INT NOT NULL DEFAULT 1,
    amount DECIMAL(12,2) NOT NULL DEFAULT 0,
    maxAdults INT NOT NULL DEFAULT 2,
    maxPersons INT NOT NULL DEFAULT 4,
    adultAdditional DECIMAL(12,2) NOT NULL DEFAULT 0,
    childAdditional DECIMAL(12,2) NOT NULL DEFAULT 0,
    componentAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    isProrated TINYINT(1) NOT NULL DEFAULT 0,
    proRateAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    proRatedComponentAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    lowestRate TINYINT(1) NOT NULL DEFAULT 0,
    packageID INT NULL,
    promoCode VARCHAR(50) NULL,
    derivedFromRateID INT NULL,
    derivedOffsetAmount DECIMAL(12,2) NOT NULL DEFAULT 0,
    derivedIsPercent TINYINT(1) NOT NULL DEFAULT 0
)//

-- When a rate is sold: dateStart to dateEnd (nights, inclusive) on the weekdays marked.
-- status is the weekdays as bits (127 = every day).
CREATE TABLE rateSeason (
    rateSeasonID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    rateID INT NOT NULL,
    propertyID INT NOT NULL,
    name VARCHAR(100) NOT NULL,
    dateStart DATE NOT NULL,
    dateEnd DATE NOT NULL,
    daySunday TINYINT(1) NOT NULL DEFAULT 1,
    dayMonday TINYINT(1) NOT NULL DEFAULT 1,
    dayTuesday TINYINT(1) NOT NULL DEFAULT 1,
    dayWednesday TINYINT(1) NOT NULL DEFAULT 1,
    dayThursday TINYINT(1) NOT NULL DEFAULT 1,
    dayFriday TINYINT(1) NOT NULL DEFAULT 1,
    daySaturday TINYINT(1) NOT NULL DEFAULT 1,
    active INT NOT NULL DEFAULT 1,
    status INT NOT NULL DEFAULT 127,
    description VARCHAR(100) NOT NULL DEFAULT 'Active'
)//

-- A plan's price for a room class on one night, set by hand over the rates: baseRate for the
-- rate's included guests, adultAdditional and childAdditional for each guest beyond.
CREATE TABLE rateOverride (
    rateOverrideID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    roomClassID INT NOT NULL,
    ratePlanID INT NOT NULL,
    dateEffective DATE NOT NULL,
    baseRate DECIMAL(12,2) NOT NULL,
    adultAdditional DECIMAL(12,2) NOT NULL DEFAULT 0,
    childAdditional DECIMAL(12,2) NOT NULL DEFAULT 0
)//

-- A night's price for the party: the base amount, each adult beyond pMaxAdults at pAdultAdditional
-- and each other guest beyond pMaxPersons places at pChildAdditional.
CREATE FUNCTION party_price(pAmount DECIMAL(12,2), pAdults INT, pPersons INT, pMaxAdults INT, pMaxPersons INT,
    pAdultAdditional DECIMAL(12,2), pChildAdditional DECIMAL(12,2)) RETURNS DECIMAL(12,2)
DETERMINISTIC
BEGIN
    RETURN pAmount + GREATEST(pAdults - pMaxAdults, 0) * pAdultAdditional
           + GREATEST(pPersons - pMaxPersons - GREATEST(pAdults - pMaxAdults, 0), 0) * pChildAdditional;
END//

-- The plan's own rates (not derived ones) with an active season in the stay, one row a rate, in
-- the columns RateEngine and the folio read. effectiveAmount is the interval's price for the
-- party, components included. -1 or NULL for a plan, client, property or room class means any;
-- sourceID, townID, roomID and FolioItemDate do not narrow the rates.
CREATE PROCEDURE get_inventory_rates(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceID INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN FolioItemDate DATETIME, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT r.rateID AS rateId, r.rateDisplayName, r.ratePlanID, r.roomClassID, r.propertyID, r.rateInterval, r.amount,
           CAST(party_price(r.amount, adults, persons, r.maxAdults, r.maxPersons, r.adultAdditional, r.childAdditional)
                + r.componentAmount AS DECIMAL(12,2)) AS effectiveAmount,
           CAST(r.proRateAmount + r.proRatedComponentAmount AS DECIMAL(12,2)) AS effectiveProrateAmount,
           r.proRateAmount, r.componentAmount, r.proRatedComponentAmount, r.maxAdults, r.maxPersons,
           r.isProrated, r.lowestRate, r.packageID, 0 AS derivedrateId
    FROM rate r
    WHERE r.derivedFromRateID IS NULL
      AND (ratePlanID IS NULL OR ratePlanID = -1 OR r.ratePlanID = ratePlanID)
      AND (clientID IS NULL OR clientID = -1 OR r.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR r.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR r.roomClassID = roomClassID)
      AND (r.promoCode IS NULL OR r.promoCode = ratePromoCode)
      AND EXISTS (SELECT 1 FROM rateSeason s WHERE s.rateID = r.rateID AND s.active = 1
                  AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived))
    ORDER BY r.rateID;
END//

-- The same rates as get_inventory_rates, one row for each of a rate's active seasons in the stay
-- (SeasonStartDate, SeasonEndDate), for a long stay priced season by season.
CREATE PROCEDURE get_monthly_inventory_rates(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceID INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN FolioItemDate DATETIME, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT r.rateID AS rateId, r.rateDisplayName, r.ratePlanID, r.roomClassID AS roomClassId, r.propertyID, r.rateInterval, r.amount,
           CAST(party_price(r.amount, adults, persons, r.maxAdults, r.maxPersons, r.adultAdditional, r.childAdditional)
                + r.componentAmount AS DECIMAL(12,2)) AS effectiveAmount,
           CAST(r.proRateAmount + r.proRatedComponentAmount AS DECIMAL(12,2)) AS effectiveProrateAmount,
           r.proRateAmount, r.componentAmount, r.proRatedComponentAmount, r.maxAdults, r.maxPersons,
           r.isProrated, r.lowestRate, r.packageID, 0 AS derivedrateId,
           s.dateStart AS SeasonStartDate, s.dateEnd AS SeasonEndDate
    FROM rate r
    JOIN rateSeason s ON s.rateID = r.rateID AND s.active = 1
         AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived)
    WHERE r.derivedFromRateID IS NULL
      AND (ratePlanID IS NULL OR ratePlanID = -1 OR r.ratePlanID = ratePlanID)
      AND (clientID IS NULL OR clientID = -1 OR r.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR r.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR r.roomClassID = roomClassID)
      AND (r.promoCode IS NULL OR r.promoCode = ratePromoCode)
    ORDER BY r.rateID, s.dateStart;
END//

-- The plan's derived rates in the columns of get_inventory_rates: rateId is the parent rate
-- (whose seasons and interval apply), derivedrateId the derived rate (whose own seasons must
-- also hold). The parent's price for the party (and nightly prorate, if prorated) is scaled or
-- moved by the derived rate's offset; the parent's components are added unchanged.
CREATE PROCEDURE get_derived_rates(IN adults INT, IN persons INT, IN dateArrived DATETIME, IN dateDeparted DATETIME,
    IN sourceID INT, IN townID INT, IN clientID INT, IN propertyID INT, IN roomClassID INT, IN roomID INT,
    IN FolioItemDate DATETIME, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT x.rateId, x.rateDisplayName, x.ratePlanID, x.roomClassID, x.propertyID, x.rateInterval, x.amount,
           CAST(IF(x.derivedIsPercent, x.partyAmount * x.derivedOffsetAmount / 100, x.partyAmount + x.derivedOffsetAmount)
                + x.componentAmount AS DECIMAL(12,2)) AS effectiveAmount,
           CAST(IF(NOT x.isProrated, x.proRateAmount,
                   IF(x.derivedIsPercent, x.proRateAmount * x.derivedOffsetAmount / 100, x.proRateAmount + x.derivedOffsetAmount))
                + x.proRatedComponentAmount AS DECIMAL(12,2)) AS effectiveProrateAmount,
           x.proRateAmount, x.componentAmount, x.proRatedComponentAmount, x.maxAdults, x.maxPersons,
           x.isProrated, x.lowestRate, x.packageID, x.derivedRateID AS derivedrateId
    FROM (SELECT p.rateID AS rateId, d.rateDisplayName, d.ratePlanID, d.roomClassID, d.propertyID, p.rateInterval, p.amount,
                 party_price(p.amount, adults, persons, p.maxAdults, p.maxPersons, p.adultAdditional, p.childAdditional) AS partyAmount,
                 p.proRateAmount, p.componentAmount, p.proRatedComponentAmount, p.maxAdults, p.maxPersons,
                 p.isProrated, d.lowestRate, d.packageID, d.rateID AS derivedRateID, d.derivedIsPercent, d.derivedOffsetAmount
          FROM rate d
          JOIN rate p ON p.rateID = d.derivedFromRateID
          WHERE (ratePlanID IS NULL OR ratePlanID = -1 OR d.ratePlanID = ratePlanID)
            AND (clientID IS NULL OR clientID = -1 OR d.clientID = clientID)
            AND (propertyID IS NULL OR propertyID = -1 OR d.propertyID = propertyID)
            AND (roomClassID IS NULL OR roomClassID = -1 OR d.roomClassID = roomClassID)
            AND (d.promoCode IS NULL OR d.promoCode = ratePromoCode)
            AND EXISTS (SELECT 1 FROM rateSeason s WHERE s.rateID = d.rateID AND s.active = 1
                        AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived))
            AND EXISTS (SELECT 1 FROM rateSeason s WHERE s.rateID = p.rateID AND s.active = 1
                        AND s.dateStart < dateDeparted AND s.dateEnd >= DATE(dateArrived))) x
    ORDER BY x.derivedRateID, x.rateId;
END//

-- The plan's rate overrides for the nights dateStart to dateEnd (departure), one row a night:
-- rateID -1 (an override is no rate), amount the night's price for the party, dateStay the night.
-- The price is party_price of the base rate and the override's per-guest amounts, the places
-- included being those of the plan's (first, not derived) rate for the override's room class, as
-- get_inventory_rates prices a rate; with no such rate, the base rate.
CREATE PROCEDURE get_rateOverride_rates(IN clientID INT, IN propertyID INT, IN roomClassID INT, IN sourceID INT,
    IN dateStart DATETIME, IN dateEnd DATETIME, IN adults INT, IN persons INT, IN ratePlanID INT, IN ratePromoCode VARCHAR(50))
BEGIN
    SELECT -1 AS rateID,
           party_price(o.baseRate, adults, persons, COALESCE(r.maxAdults, adults), COALESCE(r.maxPersons, persons),
                       o.adultAdditional, o.childAdditional) AS amount,
           o.dateEffective AS dateStay, o.rateOverrideID
    FROM rateOverride o
    LEFT JOIN rate r ON r.rateID = (SELECT MIN(p.rateID) FROM rate p
                                    WHERE p.ratePlanID = o.ratePlanID AND p.roomClassID = o.roomClassID
                                      AND p.propertyID = o.propertyID AND p.derivedFromRateID IS NULL)
    WHERE o.ratePlanID = ratePlanID
      AND (clientID IS NULL OR clientID = -1 OR o.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR o.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR o.roomClassID = roomClassID)
      AND o.dateEffective >= DATE(dateStart) AND o.dateEffective < dateEnd
    ORDER BY o.dateEffective;
END//

-- The same overrides with their per-guest amounts, for RateEngine to price a rate's nights from.
CREATE PROCEDURE Get_RateOverride_Rates_V1(IN clientID INT, IN propertyID INT, IN roomClassID INT, IN sourceID INT,
    IN dateStart DATETIME, IN dateEnd DATETIME, IN adults INT, IN persons INT, IN ratePlanID INT)
BEGIN
    SELECT o.rateOverrideID AS RateOverrideId, o.ratePlanID AS RatePlanID, o.dateEffective AS DateEffective,
           o.baseRate AS BaseRate, o.adultAdditional AS AdultAdditional, o.childAdditional AS ChildAdditional
    FROM rateOverride o
    WHERE o.ratePlanID = ratePlanID
      AND (clientID IS NULL OR clientID = -1 OR o.clientID = clientID)
      AND (propertyID IS NULL OR propertyID = -1 OR o.propertyID = propertyID)
      AND (roomClassID IS NULL OR roomClassID = -1 OR o.roomClassID = roomClassID)
      AND o.dateEffective >= DATE(dateStart) AND o.dateEffective < dateEnd
    ORDER BY o.dateEffective;
END//

-- One rate: its name, plan, interval and package, and for a derived rate its offset and the plan
-- of the rate it derives from (derivedFromRatePlanID).
CREATE PROCEDURE get_rates_detail(IN rateID INT)
BEGIN
    SELECT r.rateID, r.rateDisplayName, r.ratePlanID, rp.ratePlanDesc, r.roomClassID, r.propertyID, r.rateInterval,
           r.amount, r.componentAmount, r.packageID, r.derivedFromRateID, p.ratePlanID AS derivedFromRatePlanID,
           r.derivedOffsetAmount, r.derivedIsPercent
    FROM rate r
    LEFT JOIN rate p ON p.rateID = r.derivedFromRateID
    LEFT JOIN ratePlan rp ON rp.ratePlanID = r.ratePlanID
    WHERE r.rateID = rateID;
END//

-- A rate's seasons, in the column order of ERateSeason; status 1 keeps the active ones. Rate -1
-- gives the empty table RateEngine builds its one-night override season in.
CREATE PROCEDURE get_season_info_byrateid(IN RateID INT, IN status INT)
BEGIN
    SELECT s.rateID, s.propertyID, s.name, s.dateStart, s.dateEnd, s.daySunday, s.dayMonday, s.dayTuesday,
           s.dayWednesday, s.dayThursday, s.dayFriday, s.daySaturday, s.active, s.status, s.description,
           s.rateSeasonID, r.rateDisplayName AS rateName
    FROM rateSeason s
    JOIN rate r ON r.rateID = s.rateID
    WHERE s.rateID = RateID
      AND (status IS NULL OR s.active = status)
    ORDER BY s.dateStart;
END//

-- The property's ledger account of that name.
CREATE PROCEDURE get_ledgeraccount_by_property(IN propertyID INT, IN ledgerAccountName VARCHAR(100))
BEGIN
    SELECT l.ledgerAccountID AS ledgeraccountId, l.ledgerAccountName, l.ledgerAccountTypeID
    FROM ledgerAccount l
    WHERE l.propertyID = propertyID AND l.ledgerAccountName = ledgerAccountName;
END//

-- ==== PBX and POS interfaces ===================================================================

-- The interface services' log (Log.error): errors and progress lines, newest last.
CREATE TABLE errorLog (
    logID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    message TEXT NOT NULL,
    dateInsert DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)//

-- The property's interface mapping of rooms: the room number the devices send for each room and
-- the telephone station (extension) in it.
CREATE TABLE interfaceRoomMapping (
    propertyID INT NOT NULL,
    roomID INT NOT NULL,
    roomNumber VARCHAR(20) NOT NULL,
    stationID VARCHAR(20) NULL
)//

-- The property's own value for a device's code: a room condition ID for a PBX maid code, a name
-- for a POS terminal, meal period or item category (sysReferenceType as innConstants.SysReferenceType,
-- deviceInterface as innConstants.deviceInterfaces).
CREATE TABLE interfaceEventMapping (
    propertyID INT NOT NULL,
    deviceInterface INT NOT NULL,
    sysReferenceType INT NOT NULL,
    interfaceValue INT NOT NULL,
    mappedValue VARCHAR(100) NOT NULL
)//

-- The call types the PBX sends with a call, and the text shown for them on the folio.
CREATE TABLE callType (
    callTypeValue VARCHAR(20) NOT NULL PRIMARY KEY,
    callTypeDescription VARCHAR(100) NOT NULL
)//

-- The housekeeping condition of each room over time; the latest row is the room's condition.
CREATE TABLE housekeepingRoomCondition (
    roomConditionTransID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    roomID INT NOT NULL,
    roomConditionID INT NOT NULL,
    dateEffective DATETIME NOT NULL,
    userUpdate INT NOT NULL,
    dateUpdate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)//

-- Where a property's interface charges post: a ledger account for each kind of charge and the
-- account for postings that match no guest (-1 = not set), and the PBX interface's address.
CREATE TABLE propertyInterfacePreferences (
    propertyID INT NOT NULL PRIMARY KEY,
    callAccountingPostsTo INT NOT NULL DEFAULT -1,
    videoOnDemandPostsTo INT NOT NULL DEFAULT -1,
    miniBarPostTo INT NOT NULL DEFAULT -1,
    internetChargesPostsTo INT NOT NULL DEFAULT -1,
    pointOfSalePostsTo INT NOT NULL DEFAULT -1,
    otherDevicesPostsTo INT NOT NULL DEFAULT -1,
    unassignedPostingsTo INT NOT NULL DEFAULT -1,
    pbxIpAddress VARCHAR(50) NOT NULL DEFAULT ''
)//

-- The house account that takes a property's calls when the guest's folio is closed.
CREATE TABLE propertyHouseAccount (
    propertyID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL,
    accountID INT NOT NULL
)//

-- A POS check's header, one row for each POSPOSTREQUESTEVENT; itemStatus 1 once it is posted.
CREATE TABLE Pos_RequestInfo (
    posRequestID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    roomNumber VARCHAR(20) NULL,
    status VARCHAR(20) NULL,
    accountNumber VARCHAR(50) NULL,
    guestID VARCHAR(50) NULL,
    time VARCHAR(20) NULL,
    duration VARCHAR(20) NULL,
    expirationDate VARCHAR(20) NULL,
    chargeDescription VARCHAR(200) NULL,
    totalChargeAmount DECIMAL(19,4) NOT NULL DEFAULT 0,
    prePaymentAmount DECIMAL(19,4) NOT NULL DEFAULT 0,
    tipAmount DECIMAL(19,4) NOT NULL DEFAULT 0,
    revenueCode VARCHAR(20) NULL,
    folioPostingTransCode VARCHAR(20) NULL,
    terminalNumber VARCHAR(20) NULL,
    posTransactionIDNumber VARCHAR(50) NULL,
    agentID VARCHAR(50) NULL,
    tableID VARCHAR(20) NULL,
    numberOfCovers INT NOT NULL DEFAULT 0,
    mealTimePeriod VARCHAR(20) NULL,
    serverID VARCHAR(50) NULL,
    checkNumber VARCHAR(50) NULL,
    chargeNumber VARCHAR(50) NULL,
    tenderKeyNumber VARCHAR(20) NULL,
    splitIndicator TINYINT(1) NOT NULL DEFAULT 0,
    fullName VARCHAR(100) NULL,
    track VARCHAR(200) NULL,
    posIdentifier VARCHAR(50) NULL,
    accountType VARCHAR(20) NULL,
    pmsIdentifier VARCHAR(50) NULL,
    numberOfChildCovers INT NOT NULL DEFAULT 0,
    transID INT NOT NULL,
    sequenceNumber INT NOT NULL,
    propertyID INT NOT NULL,
    itemStatus TINYINT(1) NOT NULL DEFAULT 0,
    clientCode VARCHAR(20) NULL,
    dateInsert DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)//

-- A POS check's items, one row for each POSPOSTREQUESTDATAEVENT with an amount.
CREATE TABLE Pos_RequestDataInfo (
    posRequestDataID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    chargeAmount DECIMAL(19,4) NOT NULL DEFAULT 0,
    tipAmount DECIMAL(19,4) NOT NULL DEFAULT 0,
    terminalNumber VARCHAR(20) NULL,
    category VARCHAR(20) NULL,
    serviceCharge DECIMAL(19,4) NOT NULL DEFAULT 0,
    taxAmount DECIMAL(19,4) NOT NULL DEFAULT 0,
    discount DECIMAL(19,4) NOT NULL DEFAULT 0,
    selectedItemDescription VARCHAR(200) NULL,
    selectedItemNumber VARCHAR(50) NULL,
    tenderKeyNumber VARCHAR(20) NULL,
    transID INT NOT NULL,
    sequenceNumber INT NOT NULL,
    propertyID INT NOT NULL,
    itemStatus TINYINT(1) NOT NULL DEFAULT 0,
    clientCode VARCHAR(20) NULL,
    dateInsert DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)//

-- Log.error
CREATE PROCEDURE insert_errorLog(IN message TEXT)
BEGIN
    INSERT INTO errorLog (message) VALUES (message);
END//

-- Utils.GetInterfaceMappingRoomID: the room the devices' room number stands for, or -1.
CREATE PROCEDURE get_interfaceMappingRoomID(IN propertyID INT, IN roomNumber VARCHAR(20))
BEGIN
    SELECT COALESCE((SELECT MIN(m.roomID) FROM interfaceRoomMapping m
                     WHERE m.propertyID = propertyID AND m.roomNumber = roomNumber), -1) AS roomID;
END//

-- PBXReservation.getRoomIDAndRoomNobasedOnStationID: the room at a telephone station.
CREATE PROCEDURE get_roomIDAndRoomNoBasedOnStationID(IN stationID VARCHAR(20), IN propertyID INT)
BEGIN
    SELECT m.roomID, rm.roomNumber
    FROM interfaceRoomMapping m JOIN room rm ON rm.roomID = m.roomID
    WHERE m.propertyID = propertyID AND m.stationID = stationID;
END//

-- Utils.GetInterfaceEventMappingValue: the property's value for a device code; no row when the
-- code is not mapped.
CREATE PROCEDURE get_interfaceEventMappingValue(IN propertyID INT, IN value INT, IN sysReferenceType INT, IN deviceInterface INT)
BEGIN
    SELECT e.mappedValue
    FROM interfaceEventMapping e
    WHERE e.propertyID = propertyID AND e.interfaceValue = value
      AND e.sysReferenceType = sysReferenceType AND e.deviceInterface = deviceInterface;
END//

-- Utils.GetLedgerAccountDetailByID
CREATE PROCEDURE get_ledgerAccountDetailByID(IN ledgerAccountID INT, IN propertyID INT)
BEGIN
    SELECT l.ledgerAccountID, l.ledgerAccountName, l.ledgerAccountTypeID
    FROM ledgerAccount l
    WHERE l.ledgerAccountID = ledgerAccountID AND l.propertyID = propertyID;
END//

-- property.fillPropertyPreferences
CREATE PROCEDURE get_propertyInterfacePreferences(IN propertyID INT)
BEGIN
    SELECT p.callAccountingPostsTo, p.videoOnDemandPostsTo, p.miniBarPostTo, p.internetChargesPostsTo,
           p.pointOfSalePostsTo, p.otherDevicesPostsTo, p.unassignedPostingsTo, p.pbxIpAddress
    FROM propertyInterfacePreferences p
    WHERE p.propertyID = propertyID;
END//

-- PBXAdapter.getDefaultHouseAccountIDBasedonPropertyID: the property's house account, or -1.
-- A client of -1 (or NULL) leaves the client out.
CREATE PROCEDURE get_HouseAccountIDBasedonPropertyID(IN ClientID INT, IN PropertyID INT)
BEGIN
    SELECT COALESCE((SELECT h.accountID FROM propertyHouseAccount h
                     WHERE h.propertyID = PropertyID
                       AND (ClientID IS NULL OR ClientID = -1 OR h.clientID = ClientID)), -1) AS accountID;
END//

-- PBXAdapter.CallTypeDescbyCallTypeID: the call type's text; "" for a code with no call type, so
-- the caption leaves it out.
CREATE PROCEDURE get_CallTypeDescBasedonCallTypeID(IN callTypeValue VARCHAR(20))
BEGIN
    SELECT COALESCE((SELECT c.callTypeDescription FROM callType c WHERE c.callTypeValue = callTypeValue), '') AS callTypeDescription;
END//

-- PBXAdapter.UpdateMaidCodeStatus: records the room's new housekeeping condition.
CREATE PROCEDURE save_housekeeping_roomCondition_trans(IN dateEffective DATETIME, IN roomID INT, IN roomConditionID INT, IN userUpdate INT)
BEGIN
    INSERT INTO housekeepingRoomCondition (roomID, roomConditionID, dateEffective, userUpdate)
    VALUES (roomID, roomConditionID, dateEffective, userUpdate);
END//

CREATE PROCEDURE insert_POSPostRequest(IN roomNumber VARCHAR(20), IN status VARCHAR(20), IN accountNo VARCHAR(50),
    IN guestID VARCHAR(50), IN time VARCHAR(20), IN duration VARCHAR(20), IN expirationDate VARCHAR(20),
    IN chargeDescription VARCHAR(200), IN totalChargeAmount DECIMAL(19,4), IN prePaymentAmount DECIMAL(19,4),
    IN tipAmount DECIMAL(19,4), IN revenueCode VARCHAR(20), IN folioPostingTransCode VARCHAR(20),
    IN terminalNumber VARCHAR(20), IN posTransactionIDNumber VARCHAR(50), IN agentID VARCHAR(50), IN tableID VARCHAR(20),
    IN numberOfCovers INT, IN mealTimePeriod VARCHAR(20), IN serverID VARCHAR(50), IN checkNumber VARCHAR(50),
    IN chargeNumber VARCHAR(50), IN tenderKeyNumber VARCHAR(20), IN splitIndicator TINYINT(1), IN fullName VARCHAR(100),
    IN track VARCHAR(200), IN posIdentifier VARCHAR(50), IN accountType VARCHAR(20), IN pmsIdentifier VARCHAR(50),
    IN numberOfChileCovers INT, IN transID INT, IN sequenceNumber INT, IN propertyID INT, IN itemStatus TINYINT(1),
    IN clientCode VARCHAR(20))
BEGIN
    INSERT INTO Pos_RequestInfo (roomNumber, status, accountNumber, guestID, time, duration, expirationDate,
        chargeDescription, totalChargeAmount, prePaymentAmount, tipAmount, revenueCode, folioPostingTransCode,
        terminalNumber, posTransactionIDNumber, agentID, tableID, numberOfCovers, mealTimePeriod, serverID, checkNumber,
        chargeNumber, tenderKeyNumber, splitIndicator, fullName, track, posIdentifier, accountType, pmsIdentifier,
        numberOfChildCovers, transID, sequenceNumber, propertyID, itemStatus, clientCode)
    VALUES (roomNumber, status, accountNo, guestID, time, duration, expirationDate,
        chargeDescription, COALESCE(totalChargeAmount, 0), COALESCE(prePaymentAmount, 0), COALESCE(tipAmount, 0), revenueCode, folioPostingTransCode,
        terminalNumber, posTransactionIDNumber, agentID, tableID, COALESCE(numberOfCovers, 0), mealTimePeriod, serverID, checkNumber,
        chargeNumber, tenderKeyNumber, COALESCE(splitIndicator, 0), fullName, track, posIdentifier, accountType, pmsIdentifier,
        COALESCE(numberOfChileCovers, 0), transID, sequenceNumber, propertyID, COALESCE(itemStatus, 0), clientCode);
END//

CREATE PROCEDURE insert_POSPostRequestData(IN chargeAmount DECIMAL(19,4), IN tipAmount DECIMAL(19,4),
    IN terminalNumber VARCHAR(20), IN category VARCHAR(20), IN serviceCharge DECIMAL(19,4), IN taxAmount DECIMAL(19,4),
    IN discount DECIMAL(19,4), IN selectedItemDescription VARCHAR(200), IN selectedItemNumber VARCHAR(50),
    IN tenderKeyNumber VARCHAR(20), IN transID INT, IN sequenceNumber INT, IN propertyID INT, IN itemStatus TINYINT(1),
    IN clientCode VARCHAR(20))
BEGIN
    INSERT INTO Pos_RequestDataInfo (chargeAmount, tipAmount, terminalNumber, category, serviceCharge, taxAmount, discount,
        selectedItemDescription, selectedItemNumber, tenderKeyNumber, transID, sequenceNumber, propertyID, itemStatus, clientCode)
    VALUES (COALESCE(chargeAmount, 0), COALESCE(tipAmount, 0), terminalNumber, category, COALESCE(serviceCharge, 0),
        COALESCE(taxAmount, 0), COALESCE(discount, 0), selectedItemDescription, selectedItemNumber, tenderKeyNumber,
        transID, sequenceNumber, propertyID, COALESCE(itemStatus, 0), clientCode);
END//

-- POSAdapter.RetrivePOSInfo. With a transID: the check's headers and items not yet posted. With a
-- transID of 0 (or NULL): the header posRequestID and its check's items.
CREATE PROCEDURE get_PosRequestData(IN transID INT, IN propertyID INT, IN posRequestID INT)
BEGIN
    IF transID IS NULL OR transID = 0 THEN
        SELECT r.posRequestID, r.checkNumber, r.fullName, r.accountNumber, r.pmsIdentifier, r.roomNumber,
               r.chargeDescription AS ChargeDescription, r.totalChargeAmount, r.transID
        FROM Pos_RequestInfo r
        WHERE r.posRequestID = posRequestID AND r.propertyID = propertyID;
        SELECT d.tipAmount AS TipAmount, d.serviceCharge, d.taxAmount, d.discount, d.chargeAmount AS ChargeAmount,
               d.category AS Category, d.propertyID AS PropertyID
        FROM Pos_RequestDataInfo d
        JOIN Pos_RequestInfo r ON r.transID = d.transID AND r.propertyID = d.propertyID
        WHERE r.posRequestID = posRequestID AND r.propertyID = propertyID
        ORDER BY d.posRequestDataID;
    ELSE
        SELECT r.posRequestID, r.checkNumber, r.fullName, r.accountNumber, r.pmsIdentifier, r.roomNumber,
               r.chargeDescription AS ChargeDescription, r.totalChargeAmount, r.transID
        FROM Pos_RequestInfo r
        WHERE r.transID = transID AND r.propertyID = propertyID AND r.itemStatus = 0
        ORDER BY r.posRequestID DESC;
        SELECT d.tipAmount AS TipAmount, d.serviceCharge, d.taxAmount, d.discount, d.chargeAmount AS ChargeAmount,
               d.category AS Category, d.propertyID AS PropertyID
        FROM Pos_RequestDataInfo d
        WHERE d.transID = transID AND d.propertyID = propertyID AND d.itemStatus = 0
        ORDER BY d.posRequestDataID;
    END IF;
END//

-- POSAdapter.updatePOSStatusForEachRequestData: marks the check's header and items posted.
CREATE PROCEDURE update_POSRequestData(IN transID INT, IN propertyID INT)
BEGIN
    UPDATE Pos_RequestInfo r SET r.itemStatus = 1 WHERE r.transID = transID AND r.propertyID = propertyID;
    UPDATE Pos_RequestDataInfo d SET d.itemStatus = 1 WHERE d.transID = transID AND d.propertyID = propertyID;
END//

-- PBXAdapter.getPBXDetailsBasedonStationID: the guest in the room at a telephone station on a day.
-- errFlag 1 (and no result sets) when the station is not mapped or no reservation has the room that
-- day; otherwise seven result sets: the reservation, the room, the station, the property, the stay,
-- the guest and the reservation's master folio (its foliostatusID).
CREATE PROCEDURE get_pbxDetailsBasedonStationID(IN StationID VARCHAR(20), IN DateEffective DATETIME,
    IN pbxPropertyID VARCHAR(20), OUT errFlag INT)
BEGIN
    DECLARE v_roomID INT DEFAULT NULL;
    DECLARE v_reservationID INT DEFAULT NULL;
    SELECT MIN(m.roomID) INTO v_roomID FROM interfaceRoomMapping m
    WHERE m.propertyID = CAST(pbxPropertyID AS SIGNED) AND m.stationID = StationID;
    SELECT MAX(a.reservationID) INTO v_reservationID FROM roomAssignment a
    WHERE a.roomID = v_roomID AND a.dateEffective = DATE(DateEffective) AND a.isExcluded = 0;
    IF v_reservationID IS NULL THEN
        SET errFlag = 1;
    ELSE
        SET errFlag = 0;
        SELECT r.reservationID, r.confirmationNumber, r.statusID FROM reservation r WHERE r.reservationID = v_reservationID;
        SELECT rm.roomID, rm.roomNumber FROM room rm WHERE rm.roomID = v_roomID;
        SELECT m.stationID, m.roomID FROM interfaceRoomMapping m
        WHERE m.propertyID = CAST(pbxPropertyID AS SIGNED) AND m.stationID = StationID;
        SELECT rm.propertyID, p.propertyName FROM room rm LEFT JOIN property p ON p.propertyID = rm.propertyID
        WHERE rm.roomID = v_roomID;
        SELECT r.dateStart, r.dateEnd FROM reservation r WHERE r.reservationID = v_reservationID;
        SELECT r.guestFirstName, r.guestLastName FROM reservation r WHERE r.reservationID = v_reservationID;
        SELECT f.folioID, f.folioStatusID AS foliostatusID FROM folio f
        WHERE f.reservationID = v_reservationID AND f.isDefault = 1;
    END IF;
END//

-- POSAdapter.getReservationDetailsBasedonRoomNumber: the reservation that has the room today and
-- the status of its folio folioId (of its master folio when folioId is -1). errFlag 1 (and no
-- result set) when there is none, or folioId is not one of its folios. roomNo is the room's ID (the
-- interface mapping's result).
CREATE PROCEDURE get_pbxDetailsBasedonRoomNumber(IN roomNo VARCHAR(20), IN folioId INT, IN pbxPropertyID VARCHAR(20),
    OUT errFlag INT)
BEGIN
    DECLARE v_reservationID INT DEFAULT NULL;
    SELECT MAX(a.reservationID) INTO v_reservationID FROM roomAssignment a
    WHERE a.roomID = CAST(roomNo AS SIGNED) AND a.propertyID = CAST(pbxPropertyID AS SIGNED)
      AND a.dateEffective = CURDATE() AND a.isExcluded = 0;
    IF v_reservationID IS NULL OR NOT EXISTS (SELECT 1 FROM folio f WHERE f.reservationID = v_reservationID
            AND (f.folioID = folioId OR ((folioId IS NULL OR folioId = -1) AND f.isDefault = 1))) THEN
        SET errFlag = 1;
    ELSE
        SET errFlag = 0;
        SELECT v_reservationID AS reservationID, rm.roomID, rm.roomNumber, f.folioStatusID AS foliostatusID
        FROM room rm
             JOIN folio f ON f.reservationID = v_reservationID
                AND (f.folioID = folioId OR ((folioId IS NULL OR folioId = -1) AND f.isDefault = 1))
        WHERE rm.roomID = CAST(roomNo AS SIGNED);
    END IF;
END//

-- Utils.GetAccountIDBasedonAccountNO: the account of the property's client whose number (its ID)
-- the POS sent, or -1.
CREATE PROCEDURE get_accountIDBasedonAccountNO(IN accountNO VARCHAR(50), IN propertyID INT)
BEGIN
    SELECT COALESCE((SELECT MIN(a.accountID) FROM account a JOIN property p ON p.clientID = a.clientID
                     WHERE p.propertyID = propertyID AND CAST(a.accountID AS CHAR) = accountNO), -1) AS accountID;
END//

-- ==== Card tokens ==============================================================================

-- The merchant accounts a property uses at the card processor, one per gateway transaction type.
CREATE TABLE merchantAccount (
    merchantAccountID INT NOT NULL PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    gatewayTransactionType INT NOT NULL
)//

-- The token provider of a merchant account and its login there. iszenraLix = 1: cards stay in the
-- product's own vault. tokenProviderName names the provider's gateway (see PaymentGatewayManager).
CREATE TABLE tokenProviderCredential (
    merchantAccountID INT NOT NULL PRIMARY KEY,
    iszenraLix TINYINT(1) NOT NULL DEFAULT 0,
    tokenProviderName VARCHAR(50) NOT NULL DEFAULT '',
    gatewayLoginID VARCHAR(100) NOT NULL DEFAULT '',
    gatewayPassword VARCHAR(100) NOT NULL DEFAULT '',
    gatewayTransactionKey VARCHAR(255) NOT NULL DEFAULT '',
    testMode TINYINT(1) NOT NULL DEFAULT 1
)//

-- The vault: cards kept by the product itself under a Guid token; ccNumber is encrypted
-- (Utils.GetEncryptCCNumber), referenceID/referenceTypeID say what the card was given for.
CREATE TABLE zenraLixCCToken (
    ccTokenNo CHAR(36) NOT NULL PRIMARY KEY,
    referenceID INT NOT NULL,
    referenceTypeID INT NOT NULL,
    ccNumber VARCHAR(255) NOT NULL,
    ccName VARCHAR(100) NULL,
    ExpDate VARCHAR(10) NULL,
    billAddress1 VARCHAR(100) NULL,
    billAddress2 VARCHAR(100) NULL,
    billCity VARCHAR(50) NULL,
    billState VARCHAR(50) NULL,
    billCountry VARCHAR(50) NULL,
    billZip VARCHAR(20) NULL,
    ccLast4Digits VARCHAR(4) NULL
)//

-- The card token (vault or processor) each reference holds: a reservation's or account's folio.
CREATE TABLE ccTokenReference (
    referenceID INT NOT NULL,
    referenceTypeID INT NOT NULL,
    ccTokenNo VARCHAR(100) NOT NULL,
    PRIMARY KEY (referenceID, referenceTypeID)
)//

CREATE PROCEDURE get_merchantPropertyList(IN propertyID INT, IN gatewayTransactionType INT)
BEGIN
    SELECT m.merchantAccountID AS MerchantAccountId, m.propertyID, m.gatewayTransactionType
    FROM merchantAccount m
    WHERE m.propertyID = propertyID AND m.gatewayTransactionType = gatewayTransactionType
    ORDER BY m.merchantAccountID;
END//

-- Property, merchant account and client -1 (or NULL) match any.
CREATE PROCEDURE get_tokenProviderCredential(IN propertyID INT, IN gatewayTransactionType VARCHAR(10), IN merchantAccountID INT, IN clientID INT)
BEGIN
    SELECT c.iszenraLix, c.tokenProviderName AS TokenProviderName, CAST(m.merchantAccountID AS CHAR) AS MerchantAccountID,
           c.gatewayLoginID AS GatewayLoginID, c.gatewayPassword AS GatewayPassword,
           c.gatewayTransactionKey AS GatewayTransactionKey, c.testMode
    FROM merchantAccount m JOIN tokenProviderCredential c ON c.merchantAccountID = m.merchantAccountID
    WHERE (propertyID IS NULL OR propertyID = -1 OR m.propertyID = propertyID)
      AND m.gatewayTransactionType = CAST(gatewayTransactionType AS INT)
      AND (merchantAccountID IS NULL OR merchantAccountID = -1 OR m.merchantAccountID = merchantAccountID)
      AND (clientID IS NULL OR clientID = -1 OR m.clientID = clientID)
    ORDER BY m.merchantAccountID
    LIMIT 1;
END//

-- isNewCard: store the card under the new token ccTokenNo for the reference. updateBillInfo:
-- rewrite the token's billing details (and its card number when one is given). Then the row.
CREATE PROCEDURE get_zenraLixCCToken(IN referenceID INT, IN referenceTypeID INT, IN ccTokenNo VARCHAR(100),
    IN isNewCard TINYINT(1), IN updateBillInfo TINYINT(1), IN ccNumber VARCHAR(255), IN ccName VARCHAR(100),
    IN ExpDate VARCHAR(10), IN billAddress1 VARCHAR(100), IN billAddress2 VARCHAR(100), IN billCity VARCHAR(50),
    IN billState VARCHAR(50), IN billZip VARCHAR(20), IN ccLast4Digits VARCHAR(4))
BEGIN
    IF isNewCard THEN
        INSERT INTO zenraLixCCToken (ccTokenNo, referenceID, referenceTypeID, ccNumber, ccName, ExpDate,
                                     billAddress1, billAddress2, billCity, billState, billZip, ccLast4Digits)
        VALUES (ccTokenNo, referenceID, referenceTypeID, ccNumber, ccName, ExpDate,
                billAddress1, billAddress2, billCity, billState, billZip, ccLast4Digits);
    ELSEIF updateBillInfo THEN
        UPDATE zenraLixCCToken t
        SET t.ccNumber = COALESCE(ccNumber, t.ccNumber), t.ccLast4Digits = COALESCE(ccLast4Digits, t.ccLast4Digits),
            t.ccName = ccName, t.ExpDate = ExpDate, t.billAddress1 = billAddress1, t.billAddress2 = billAddress2,
            t.billCity = billCity, t.billState = billState, t.billZip = billZip
        WHERE t.ccTokenNo = ccTokenNo;
    END IF;
    SELECT t.ccTokenNo, t.ccNumber, t.ccName, t.ExpDate, t.billAddress1, t.billAddress2, t.billCity,
           t.billState, t.billCountry, t.billZip, t.ccLast4Digits
    FROM zenraLixCCToken t
    WHERE t.ccTokenNo = ccTokenNo;
END//

CREATE PROCEDURE update_ccToken(IN referenceID INT, IN referenceTypeID INT, IN ccTokenNo VARCHAR(100))
BEGIN
    INSERT INTO ccTokenReference (referenceID, referenceTypeID, ccTokenNo)
    VALUES (referenceID, referenceTypeID, ccTokenNo)
    ON DUPLICATE KEY UPDATE ccTokenNo = VALUES(ccTokenNo);
END//

-- The processor token ccTokenNo replaces the vault token zenraLixCCToken wherever it was held and
-- for the reference; the vault's copy of the card goes.
CREATE PROCEDURE delete_zenraLixToken(IN zenraLixCCToken CHAR(36), IN ccTokenNo VARCHAR(100), IN referenceID INT, IN referenceTypeID INT)
BEGIN
    UPDATE ccTokenReference r SET r.ccTokenNo = ccTokenNo WHERE r.ccTokenNo = zenraLixCCToken;
    INSERT INTO ccTokenReference (referenceID, referenceTypeID, ccTokenNo)
    VALUES (referenceID, referenceTypeID, ccTokenNo)
    ON DUPLICATE KEY UPDATE ccTokenNo = VALUES(ccTokenNo);
    DELETE t FROM zenraLixCCToken t WHERE t.ccTokenNo = zenraLixCCToken;
END//

DELIMITER ;
