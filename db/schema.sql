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

-- The accounts that folio items post to, by property; ledgerAccountTypeID says what kind of
-- account it is (2 room charge, 3 payment, 6/7 unit-owner expense/revenue, 8 travel-agent
-- commission, ...).
CREATE TABLE ledgerAccount (
    ledgerAccountID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    clientID INT NOT NULL DEFAULT -1,
    propertyID INT NOT NULL,
    ledgerAccountName VARCHAR(100) NOT NULL,
    ledgerAccountTypeID INT NOT NULL
)//

-- ==== Folios and folio items ===================================================================

-- ==== Payments, transfers, voids and authorisations =============================================

-- ==== Room charges, packages and lock dates ====================================================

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
           CAST(NULL AS CHAR(100)) AS rateplanName, r.ratePromoCode, r.extConfirmationNumber, r.blockID, r.isBlockedRes,
           r.isPickedRes, r.blockRes_status, m.marketSegmentName AS marketSegment, f.referralName AS referral,
           r.cancellationNumber, r.adhocRateAmount, r.transferResID, r.subSourceID,
           r.dateBooked AS bookedon, r.userBooked AS userbooked, ub.loginID AS userbookedname
    FROM reservation r
         LEFT JOIN account c ON c.accountID = r.accountID
         LEFT JOIN account t ON t.accountID = r.travelAgentID
         LEFT JOIN billingType b ON b.billingTypeID = r.billingTypeID
         LEFT JOIN marketSegment m ON m.marketSegmentID = r.marketSegmentValue
         LEFT JOIN referral f ON f.referralID = r.referralsValue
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
-- stored stamp is still dateLastUpdated. Returns the reservation's ID and its new stamp, or -1 when
-- another save came first.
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
        IF NOT (storedStamp <=> dateLastUpdated) THEN
            SET savedID = -1;
        ELSE
            -- The stamp always moves on, even for two saves within one second.
            IF storedStamp IS NOT NULL AND newStamp <= storedStamp THEN
                SET newStamp = storedStamp + INTERVAL 1 SECOND;
            END IF;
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
-- group's unassigned room when none is assigned. Returns 1, or 0 when there is no such room.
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
    IF theClassID IS NULL OR theStatusID IS NULL THEN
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

-- ==== Rates ====================================================================================

-- ==== PBX and POS interfaces ===================================================================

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
