-- One procedure for each usp* name that the service calls, with one parameter for each @Name that
-- its callers send. Every OpType ends with one SELECT.

DELIMITER //

CREATE OR REPLACE PROCEDURE uspCountry(IN OpType VARCHAR(50))
BEGIN
    SELECT c.CountryId, c.CountryName FROM tblCountry c ORDER BY c.CountryName;
END //

CREATE OR REPLACE PROCEDURE uspState(IN OpType VARCHAR(50), IN CountryId INT)
BEGIN
    SELECT s.StateId, s.CountryId, s.StateName FROM tblState s WHERE s.CountryId = CountryId ORDER BY s.StateName;
END //

CREATE OR REPLACE PROCEDURE uspCity(IN OpType VARCHAR(50), IN StateId INT)
BEGIN
    SELECT c.CityId, c.StateId, c.CityName FROM tblCity c WHERE c.StateId = StateId ORDER BY c.CityName;
END //

CREATE OR REPLACE PROCEDURE uspFAQ(IN OpType VARCHAR(50))
BEGIN
    SELECT f.FAQId, f.Question, f.Answer FROM tblFAQ f ORDER BY f.FAQId;
END //

CREATE OR REPLACE PROCEDURE uspCMS(IN OpType VARCHAR(50), IN CMSId INT)
BEGIN
    SELECT c.CMSId, c.CMSContent FROM tblCMS c WHERE c.CMSId = CMSId;
END //

CREATE OR REPLACE PROCEDURE uspContactUs(IN OpType VARCHAR(50), IN ContactUsId INT, IN Name VARCHAR(200),
    IN EmailId VARCHAR(200), IN Subject VARCHAR(500), IN ContactNo VARCHAR(50), IN IsCurrentUser INT, IN Message TEXT)
BEGIN
    INSERT INTO tblContactUs (Name, EmailId, ContactNo, Subject, Message, IsCurrentUser)
    VALUES (Name, EmailId, ContactNo, Subject, Message, IFNULL(IsCurrentUser, 0));
    SELECT c.ContactUsId, c.Name, c.EmailId, c.ContactNo, c.Subject, c.Message, c.IsCurrentUser, c.CreatedOn, c.EndDate
    FROM tblContactUs c WHERE c.ContactUsId = LAST_INSERT_ID();
END //

DELIMITER ;
