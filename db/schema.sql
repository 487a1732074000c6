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

-- ==== Reservation look-ups: availability, credit limit, exemption, keys, CRS, addresses ========

-- ==== Rates ====================================================================================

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
    SELECT m.roomID, m.roomNumber
    FROM interfaceRoomMapping m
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

-- ==== Card tokens ==============================================================================

DELIMITER ;
