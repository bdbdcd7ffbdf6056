-- HIS database (PostgreSQL 15): the tables and columns the StatusDbPostgreSql paths read and write, with the reference row they need.
CREATE TABLE opdconfig (
  hospitalcode VARCHAR(255)
);
CREATE TABLE patient (
  hn VARCHAR(255) PRIMARY KEY,
  birthday DATE
);
CREATE TABLE nhso_token (
  cid VARCHAR(255),
  token VARCHAR(255)
);
CREATE TABLE tb_nhso_token (
  user_id VARCHAR(255),
  smctoken VARCHAR(255),
  token_status VARCHAR(255)
);
CREATE TABLE opd_regist_sendlist (
  opd_regist_sendlist_id INT PRIMARY KEY,
  vn VARCHAR(255),
  staff VARCHAR(255),
  send_to_depcode VARCHAR(255),
  send_datetime TIMESTAMP,
  send_from_depcode VARCHAR(255),
  send_to_spclty VARCHAR(255)
);
CREATE TABLE xray_items (
  xray_items_code VARCHAR(255) PRIMARY KEY,
  xray_items_name VARCHAR(255)
);
CREATE TABLE oapp_xray (
  oapp_id INT,
  xray_items_code VARCHAR(255)
);
CREATE TABLE lab_head (
  lab_order_number INT PRIMARY KEY,
  vn VARCHAR(255),
  order_date DATE
);
CREATE TABLE lab_items (
  lab_items_code INT PRIMARY KEY,
  lab_items_name VARCHAR(255)
);
CREATE TABLE lab_order (
  lab_order_number INT,
  lab_items_code INT
);
CREATE TABLE mivolio_track_ovst (
  queue_type VARCHAR(255)
);
CREATE TABLE ovst_service_time (
  ovst_service_time_id INT PRIMARY KEY,
  vn VARCHAR(255),
  depcode VARCHAR(255),
  doctor VARCHAR(255),
  service_date DATE,
  service_begin_datetime TIMESTAMP,
  service_end_datetime TIMESTAMP,
  staff VARCHAR(255),
  update_datetime TIMESTAMP,
  service_time_second INT,
  ovst_service_time_type_code VARCHAR(255),
  computer_name VARCHAR(255)
);
CREATE TABLE ovst_service_time_uni (
  ovst_service_time_uni_id INT PRIMARY KEY,
  vn VARCHAR(255),
  doctor VARCHAR(255),
  ovst_service_time_type_code VARCHAR(255),
  start_datetime TIMESTAMP,
  finish_datetime TIMESTAMP,
  total_second INT,
  total_time TIME
);

INSERT INTO opdconfig(hospitalcode) VALUES('00000');
